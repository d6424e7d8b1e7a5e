/*
 * Why gems, lives or boosts were given or spent; its name is the analytics label and part of
 * first-gift keys. Saved pending gifts keep it as a number, so new reasons go at the end.
 */
public enum ReasonLabel
{
    Unknown = 0,
    Purchased,
    BoostBuy,
    LifeBuy,
    ContinueBuy,
    SpinWheelBuy,
    AdminGift,
    FbGifts,
    SpinWheelGift,
    QuestGift,
    LocalGift,
    RewardedVideo,
    FBConnect,
    RateGift,
    SocialReward,
    AchievementBoxGift
}
