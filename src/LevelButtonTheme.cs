/*
 * The look of the level buttons of a map region. SpriteLoader pairs each region's view with one
 * of these sets, the way it pairs the view with a WallColor.
 */
public enum LevelButtonTheme
{
    ORIGINAL,
    WHITE,
    BLACK,
    BLUE
}
