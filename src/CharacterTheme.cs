/*
 * The player characters. None (0) is "no choice" (NONE and Unknown are other names for it) and
 * Random picks an unlocked character for each level. BubbleThemeManager saves the choice as its
 * number, so the values must not move. The name is also the character's art folder name.
 */
public enum CharacterTheme
{
    None = 0,
    Random = 1,
    PlrCharacter_1 = 2,
    PlrCharacter_2 = 3,
    PlrCharacter_3 = 4,
    PlrCharacter_4 = 5,

    NONE = None,
    Unknown = None
}
