/*
 * The social actions that WelrinorSocialRewarder rewards.
 */
public enum RewardAction
{
    WATCH_VIDEO,
    FB_LOGIN,
    FB_INVITE,
    FB_POST,
    TWITTER_POST
}
