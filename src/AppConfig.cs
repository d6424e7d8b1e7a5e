/*
 * Static tuning tables for the game's economy and difficulty, plus helpers that read player state
 * to scale them. The level-based lookups step through descending thresholds. ConfigAdjustFactor
 * multiplies three separate multipliers, drawn from the downloaded web config, the current gem
 * balance and the recorded purchase total. GetOrigRewardNumber maps store product ids to the
 * currency each one grants.
 */
using System.Collections.Generic;
using Welrinor;
using UnityEngine;

public class AppConfig
{
    public static bool TEST = false;

    public static bool TEST_RESOURCES = false;

    public static bool TEST_LEVELUP = false;

    public const int INITIAL_LIFE_CAP = 5;

    public const float LIFE_TIMER_SEC = 960f; // 16*60

    public const int TENSION_BALLS = 6;

    public const int CONTINUE_BALLS = 9;

    public const int CONTINUE_REWARDED_VIDEO_BALLS = 2;

    public const int PLUS_BALLS_BOOST_BALLS = 5;

    public const int FB_GIFT_GEM_GIFT_VALUE = 5;

    public const int FB_GIFT_LIFE_GIFT_VALUE = 1;

    public const int BASE_GOLD_VALUE = 50;

    /// <summary>
    /// Base times for GetLocalGiftTime, indexed by gift number within the session and scaled by the
    /// level multiplier.
    /// </summary>
    public static int[] LocalGiftTime = new int[] {450, 600, 750, 900, 1100};

    public static int[] GoldGiftRate = new int[] {20, 25, 25, 40};

    public static int[] GoldGiftLocal = new int[] {5, 5, 6, 7, 8};

    public static int[] GoldGiftSpinWheel = new int[] {8, 10, 12, 13};

    public static int[] GoldGiftQuest = new int[] {15, 20, 20, 30};

    public static int[] GoldGiftFbLogin = new int[] {10, 20, 20, 25};

    public static int[] GoldGiftFbInvite = new int[] {10, 10, 15};

    public static int[] GoldGiftFbTwitterPost = new int[] {10, 10, 15};

    public static int[] GoldGiftRewardedVideo = new int[] {5, 5, 7};

    public static int[] SPIN_WHEEL_COST = new int[] {20, 30, 40, 50, 60, 70, 80};

    public const int FULL_LIFE_COST = 40;

    public static int[] ContinueCost = new int[] {50, 60, 70, 80, 90, 100, 110, 125};

    public static int MAX_CONTINUE_COST = 350;

    public class FirstGoldGift
    {
        public static int[] GoldGiftLocal = new int[]
       {
            20,
            25,
            26,
            27,
            30
       };

        public static int[] GoldGiftSpinWheel = new int[]
       {
            20,
            30,
            40,
            50
       };

        public static int[] GoldGiftQuest = new int[]
       {
            50,
            60,
            80
       };
    }

    public static class BoostCost
    {
        public const int ARROW = 35;

        public const int THREE_BUBBLE = 35;

        public const int DOUBLE_SCORE = 35;

        public const int PLUS_BALLS = 35;

        public const int SPLASH = 35;

        public const int BOMB = 35;

        public const int MAGIC = 35;

        public const int PEEK = 25;

        public const int FIREBALL = 40;

        public const int SNAKE = 40;

        public const int THREE_BOMBER = 40;
    }

    private static Dictionary<string, int> pz;

    /// <summary>
    /// Steps down with level: level 150 gets 24, level 750 gets 18, and 1500 or above gets 16.
    /// </summary>
    public static int GetArrowLength(int level)
    {
        if (level < 200)
        {
            return 24;
        }

        if (level < 500)
        {
            return 20;
        }

        if (level < 1000)
        {
            return 18;
        }

        if (level < 1500)
        {
            return 17;
        }

        return 16;
    }

    public static int GetArrowExtenderLength(int level)
    {
        // Level 5 is a special case checked before the ranges, giving 14 instead of the 7 that
        // every other level under 100 gets.
        if (level == 5)
        {
            return 14;
        }

        if (level < 100)
        {
            return 7;
        }

        if (level < 250)
        {
            return 6;
        }

        if (level < 400)
        {
            return 5;
        }

        if (level < 700)
        {
            return 4;
        }

        if (level < 1000)
        {
            return 3;
        }

        return 2;
    }

    /// <summary>
    /// Indexes past the end reuse the last entry. Gift number 7 clamps to index 4, value 1100, and
    /// with a highest unlocked level of 300 the result is 1.2 × 1100 = 1320. A negative number
    /// clamps to index 0.
    /// </summary>
    public static float GetLocalGiftTime(int sessionGiftNum)
    {
        return GetLevelMulti() * LocalGiftTime[
                   Mathf.Clamp(sessionGiftNum, 0, LocalGiftTime.Length - 1)];
    }

    private static float GetLevelMulti()
    {
        int maxLevelUnlocked = WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked;
        // This bound reuses BASE_GOLD_VALUE, so levels up to its value of 50 get 0.6; editing that
        // gold constant moves this tier as well.
        if (maxLevelUnlocked <= BASE_GOLD_VALUE)
        {
            return 0.6f;
        }

        // Later tiers: 51 to 250 gives 1, up to 500 gives 1.2, rising by 0.2 per step to 1.6, and
        // anything above 1000 gives 1.8.
        if (maxLevelUnlocked <= 250)
        {
            return 1f;
        }

        if (maxLevelUnlocked <= 500)
        {
            return 1.2f;
        }

        if (maxLevelUnlocked <= 750)
        {
            return 1.4f;
        }

        if (maxLevelUnlocked <= 1000)
        {
            return 1.6f;
        }

        return 1.8f;
    }

    /// <summary>
    /// Ranges from 0.5 up to 48 (2 × 4 × 6). For example, a web setting of 1, 450 gems (1.6) and a
    /// purchase total of 100 (2.2) give 3.52.
    /// </summary>
    public static float ConfigAdjustFactor
    {
        get
        {
            return GetWebMultiplier() * GetCurrentGemsMultiplier() * GetRichMultiplier();
        }
    }

    private static float GetWebMultiplier()
    {
        // Falls back to 1 until a downloader exists and has a config with settings; the downloaded
        // value is clamped to 0.5 to 2.
        if (WelrinorSingleton<ConfigDownloader>.HasInstance && WelrinorSingleton<ConfigDownloader>.Instance.config != null &&
            WelrinorSingleton<ConfigDownloader>.Instance.config.setting != null)
        {
            return Mathf.Clamp(WelrinorSingleton<ConfigDownloader>.Instance.config.setting.Adjust, 0.5f, 2f);
        }

        return 1f;
    }

    private static float GetCurrentGemsMultiplier()
    {
        // Tiers are checked highest first, so the first bound met wins: 1400 gems gives 3, and 139
        // gives 1.
        int gems = ItemManager.Gems;
        if (gems >= 2000)
        {
            return 4f;
        }

        if (gems >= 1400)
        {
            return 3f;
        }

        if (gems >= 1000)
        {
            return 2.5f;
        }

        if (gems >= 600)
        {
            return 2f;
        }

        if (gems >= 400)
        {
            return 1.6f;
        }

        if (gems >= 250)
        {
            return 1.3f;
        }

        if (gems >= 140)
        {
            return 1.1f;
        }

        return 1f;
    }

    private static float GetRichMultiplier()
    {
        // Returns 1 when no analytics instance exists or the total is under 20.
        if (WelrinorSingleton<LocalAnalytics>.HasInstance)
        {
            long dollarsInAppPurchase = WelrinorSingleton<LocalAnalytics>.Instance.GetDollarsInAppPurchase();
            // Checked from the top, so a total of 250 gives 3 and exactly 20 gives 1.2.
            if (dollarsInAppPurchase >= 500L)
            {
                return 6f;
            }

            if (dollarsInAppPurchase >= 400L)
            {
                return 5f;
            }

            if (dollarsInAppPurchase >= 300L)
            {
                return 4f;
            }

            if (dollarsInAppPurchase >= 200L)
            {
                return 3f;
            }

            if (dollarsInAppPurchase >= 100L)
            {
                return 2.2f;
            }

            if (dollarsInAppPurchase >= 80L)
            {
                return 2f;
            }

            if (dollarsInAppPurchase >= 60L)
            {
                return 1.6f;
            }

            if (dollarsInAppPurchase >= 40L)
            {
                return 1.4f;
            }

            if (dollarsInAppPurchase >= 20L)
            {
                return 1.2f;
            }
        }

        return 1f;
    }

    public static BillingManager.Currency GetOrigRewardNumber(string productId)
    {
        // LevelUp ids grant an empty currency without logging; any other unlisted id logs an error
        // and also returns empty.
        switch (productId)
        {
            case "GemSmall":
                // Reuses BASE_GOLD_VALUE, so GemSmall grants 50 gold and follows any change to
                // that constant.
                return BillingManager.Currency.FromGold(BASE_GOLD_VALUE);

            case "GemMedium":
                return BillingManager.Currency.FromGold(250);

            case "GemLarge":
                return BillingManager.Currency.FromGold(520);

            case "GemExtraLarge":
                return BillingManager.Currency.FromGold(1060);

            case "GemExtraExtraLarge":
                return BillingManager.Currency.FromGold(2800);

            case "WelcomePack":
                return BillingManager.Currency.FromBoost(2, 5, 5, 5);

            case "PremiumPack":
                return BillingManager.Currency.FromBoost(5, 25, 25, 25);

            case "IndependencePack":
                return BillingManager.Currency.FromBoost(3, 11, 11, 25);

            case "ChristmasPack":
                return BillingManager.Currency.FromBoost(3, 10, 10, 25);

            case "LevelUp1":
            case "LevelUp2":
            case "LevelUp5":
                return BillingManager.Currency.Empty();
        }

        WelrinorLog.Error("Unknown product id: " + productId);
        return BillingManager.Currency.Empty();
    }
}
