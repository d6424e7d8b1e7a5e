/// <summary>
/// Fixed integer ids for special bubble kinds, plus an extension that maps a boost type to the
/// bubble id it spawns.
/// </summary>
public static class BubbleIds {
    #region constant
    public const int IRON = 13;
    public const int THUNDER = 14;
    public const int STONE = 15;
    public const int THUNDER_VERTICAL = 16;
    public const int MUSHROOM = 17;
    public const int MAGIC = 19;
    public const int BOMB = 20;
    public const int ROWBOMB = 21;
    public const int PARACHUTEBOMB = 22;
    public const int FIREBALL = 23;
    public const int SNAKE = 24;
    #endregion

    #region public methods
    /// <summary>
    /// Extension on BoostType: Bomb, Magic, Fireball and Snake map to their bubble ids, and every
    /// other value returns -1, which callers must check.
    /// </summary>
    public static int GetBoostBubbleId(this BoostType boostType) {
        switch(boostType) {
            case BoostType.Bomb: return BOMB;
            case BoostType.Magic: return MAGIC;
            case BoostType.Fireball: return FIREBALL;
			case BoostType.Snake: return SNAKE;
            default: return -1;
        }
    }
    #endregion
}

/// <summary>
/// Ids for the special contents a bubble can carry; ids 11 to 13 form the bonus group.
/// </summary>
public static class BubbleSpecialIds {
    #region constant
    public const int RESCUE_BIRD = 1;
    public const int PLUS_ONE_BUBBLE = 2;
    public const int MINUS_ONE_BUBBLE = 3;
    public const int FROSTY_BUBBLE = 4;
    public const int HEART_BUBBLE = 5;
    public const int BONUS_COIN = 11;
    public const int BONUS_BOOSTER = 12;
    public const int BONUS_TIME = 13;
    #endregion

    #region public methods
    /// <summary>
    /// True only for 11, 12 and 13; HEART_BUBBLE (5), for example, gives false.
    /// </summary>
    public static bool IsBonusBubble(int id) {
        return id == BONUS_COIN || id == BONUS_BOOSTER || id == BONUS_TIME;
    }
    #endregion
}
