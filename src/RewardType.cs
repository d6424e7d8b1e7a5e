/*
 * What a social reward gives: gems (gold) or lives.
 */
public enum RewardType
{
    GOLD,
    LIFE
}
