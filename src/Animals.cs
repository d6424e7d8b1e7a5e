/*
 * The background creatures that fly over the map. None (0) is "no creature"; AnimalNone and
 * unknown are other names callers use for it. The creature's name is also its Spine folder name.
 */
public enum Animals
{
    None = 0,
    AniObsolete1,
    AniObsolete2,
    AniObsolete3,
    AniObsolete4,
    Bg_Creature_1,
    Bg_Creature_2,
    Bg_Creature_3,
    Bg_Creature_4,

    AnimalNone = None,
    unknown = None
}
