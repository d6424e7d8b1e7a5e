/*
 * The colour of the side walls of a level view; LevelThemeManager paints the walls with it.
 */
public enum WallColor
{
    ORIGINAL,
    WHITE,
    BLACK,
    BLUE
}
