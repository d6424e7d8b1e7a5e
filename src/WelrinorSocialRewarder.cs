/*
 * Rewards for social actions (RewardAction): watch a video, connect Facebook, invite friends, post
 * on Facebook or Twitter. Act does the action; when it succeeds the reward goes to SocialRewardsUI,
 * where the player collects it. Connecting Facebook is rewarded once; each other action once a day
 * (REWARD_GAP_HOURS) after it was last rewarded, and the video whenever one is loaded. The gem
 * amounts are drawn from AppConfig's tables by SetCoinReward.
 */
using System;
using System.Collections.Generic;
using Welrinor;

public class WelrinorSocialRewarder : WelrinorSingleton<WelrinorSocialRewarder>
{
    private const string PP_KEY_PREFIX = "WelrinorSocialRewarder.LastRewarded.";
    private const int REWARD_GAP_HOURS = 24;

    public class Reward
    {
        public RewardType type;
        public int quantity;

        public Reward(RewardType type, int quantity)
        {
            this.type = type;
            this.quantity = quantity;
        }
    }

    private Dictionary<RewardAction, int> coinRewards = new Dictionary<RewardAction, int>();

    public void Initialize()
    {
        SetCoinReward();
    }

    /// <summary>
    /// Draws the gem amount of every action anew.
    /// </summary>
    public void SetCoinReward()
    {
        coinRewards[RewardAction.WATCH_VIDEO] = WelrinorRandom.pickRandom(AppConfig.GoldGiftRewardedVideo);
        coinRewards[RewardAction.FB_LOGIN] = WelrinorRandom.pickRandom(AppConfig.GoldGiftFbLogin);
        coinRewards[RewardAction.FB_INVITE] = WelrinorRandom.pickRandom(AppConfig.GoldGiftFbInvite);
        coinRewards[RewardAction.FB_POST] = WelrinorRandom.pickRandom(AppConfig.GoldGiftFbTwitterPost);
        coinRewards[RewardAction.TWITTER_POST] = WelrinorRandom.pickRandom(AppConfig.GoldGiftFbTwitterPost);
    }

    public int GetCoinReward(RewardAction action)
    {
        int coins;
        if (!coinRewards.TryGetValue(action, out coins))
        {
            SetCoinReward();
            coins = coinRewards[action];
        }
        return coins;
    }

    /// <summary>
    /// The gems of all the actions that can be rewarded now.
    /// </summary>
    public int GetTotalRewardValue()
    {
        int total = 0;
        foreach (RewardAction action in Enum.GetValues(typeof(RewardAction)))
        {
            if (IsAvailable(action))
            {
                total += GetCoinReward(action);
            }
        }
        return total;
    }

    public bool IsRewardsAvailable()
    {
        foreach (RewardAction action in Enum.GetValues(typeof(RewardAction)))
        {
            if (IsAvailable(action))
            {
                return true;
            }
        }
        return false;
    }

    public bool IsAvailable(RewardAction action)
    {
        bool fbConnected = WelrinorSingleton<FacebookManager>.Instance.IsValidLogin;
        switch (action)
        {
            case RewardAction.WATCH_VIDEO:
                return WelrinorSingleton<AdvManager>.Instance.HasRewardedVideo(true);
            case RewardAction.FB_LOGIN:
                return !fbConnected && !WelrinorObscuredPrefs.HasKey(GetKey(action));
            case RewardAction.FB_INVITE:
            case RewardAction.FB_POST:
                return fbConnected && IsGapOver(action);
            case RewardAction.TWITTER_POST:
                return IsGapOver(action);
        }
        return false;
    }

    public void Act(RewardAction action, Reward reward)
    {
        WelrinorLog.Info("WelrinorSocialRewarder.Act " + action);
        switch (action)
        {
            case RewardAction.WATCH_VIDEO:
                WelrinorSingleton<AdvManager>.Instance.ShowRewardedVideo(() => Rewarded(action, reward));
                break;
            case RewardAction.FB_LOGIN:
                Action loggedIn = null;
                loggedIn = () =>
                {
                    FacebookManager.OnLogin -= loggedIn;
                    Rewarded(action, reward);
                };
                FacebookManager.OnLogin += loggedIn;
                WelrinorSingleton<FacebookManager>.Instance.Login();
                break;
            case RewardAction.FB_INVITE:
                WelrinorSingleton<FbAppRequestManager>.Instance.InviteAll(done => Done(done, action, reward));
                break;
            case RewardAction.FB_POST:
                WelrinorSingleton<FbAppRequestManager>.Instance.ShareMe(done => Done(done, action, reward));
                break;
            case RewardAction.TWITTER_POST:
                WelrinorSingleton<TwitterManager>.Instance.Post(Communicator.GetSharingText(), done => Done(done, action, reward));
                break;
        }
    }

    void Done(bool success, RewardAction action, Reward reward)
    {
        if (success)
        {
            Rewarded(action, reward);
        }
        else
        {
            WelrinorLog.Warn("WelrinorSocialRewarder: " + action + " was not done, no reward");
        }
    }

    /// <summary>
    /// Marks the action as rewarded now and hands the reward to the panel for collecting.
    /// </summary>
    void Rewarded(RewardAction action, Reward reward)
    {
        if (action != RewardAction.WATCH_VIDEO)
        {
            WelrinorObscuredPrefs.SetDate(GetKey(action), DateTime.UtcNow);
        }
        SocialRewardsUI rewardsUI = WelrinorSingletonSafe<SocialRewardsUI>.Instance;
        if (rewardsUI != null)
        {
            rewardsUI.RewardUser(reward);
        }
        SocialRewardsUI.RewardStatusChanged();
    }

    bool IsGapOver(RewardAction action)
    {
        return DateTime.UtcNow.Subtract(WelrinorObscuredPrefs.GetDate(GetKey(action), DateTime.MinValue)).TotalHours >= REWARD_GAP_HOURS;
    }

    static string GetKey(RewardAction action)
    {
        return PP_KEY_PREFIX + action;
    }
}
