/*
 * The dragons. None (0) is "no choice" (Unknown is another name for it) and Random picks an
 * unlocked minion for each level; Witch is the second attack of a witch level. BubbleThemeManager
 * saves the choice as its number, so the values must not move. The name is also the dragon's art
 * folder name.
 */
public enum EnemyTheme
{
    None = 0,
    Random = 1,
    Minion_First = 2,
    Minion_Second = 3,
    Minion_Third = 4,
    MiniBoss = 5,
    Boss = 6,
    Witch = 7,

    Unknown = None
}
