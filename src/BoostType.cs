/*
 * The boosts. None (0) is "no boost", the value default(BoostType) gives. The order is also the
 * order in which chosen pre-level boosts are handed out (BoostManager sorts them). Saves and quest
 * ids keep the names. BlastAll and Shoppe are the names the level-up button gives to the magic
 * and bomb bubbles (bubble ids 19 and 20), so they are the same values as Magic and Bomb.
 */
public enum BoostType
{
    None = 0,
    Arrow,
    Magic,
    Bomb,
    PeekUp,
    ThreeBubbles,
    DoubleScore,
    PlusBalls,
    Snake,
    Fireball,
    Splash,

    BlastAll = Magic,
    Shoppe = Bomb
}
