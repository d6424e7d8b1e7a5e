/*
 * The baby birds freed from cages. None (0) is "no bird" (FlyAway_BirdNone and Unknown are other
 * names for it). The fly-away birds are 1 to 6 because a bird's number, less one, picks its flying
 * sound; the attacking birds use the last sound. The name is also the bird's Spine folder name.
 */
public enum RescueBirdTheme
{
    None = 0,
    FlyAway_Bird_Pink = 1,
    FlyAway_Bird_Green = 2,
    FlyAway_Bird_Purple = 3,
    FlyAway_Bird_Blue = 4,
    FlyAway_Bird_Red = 5,
    FlyAway_Bird_Yellow = 6,
    Attacking_Bird_First = 7,
    Attacking_Bird_Second = 8,
    Bird_DarkGreen_Obsolete = 9,
    Bird_LightGreen_Obsolete = 10,

    FlyAway_BirdNone = None,
    Unknown = None
}
