/*
 * Holds the level at which each theme, animal, boost and world gate becomes available, and answers
 * unlock questions by comparing those levels with MaxLevelUnlocked. Initialize fills the forward
 * maps (item to level), may swap in test dragon levels, then builds reverse maps (level to item)
 * from every positive entry. It must run before any ToUnlock* call, because the reverse maps stay
 * null until then. IsUnlocked reads the forward maps, ToUnlock* and IsAny*Unlocking read the
 * reverse maps, and the gate methods scan the ascending gateLevels list.
 */
using System.Collections.Generic;
using System.Linq;
using Welrinor;
using UnityEngine;

public class UnlockManager : WelrinorSingleton<UnlockManager>
{
    public Dictionary<RescueBirdTheme, int> babyBirdThemeUnlockMap;
    /// <summary>
    /// Each reverse map is keyed by a positive unlock level and filled by Initialize, so two items
    /// sharing a positive level in one forward map would make Dictionary.Add throw.
    /// </summary>
    Dictionary<int, RescueBirdTheme> babyBirdThemeUnlockReverseMap;

    public Dictionary<CharacterTheme, int> characterThemeUnlockMap;
    Dictionary<int, CharacterTheme> characterThemeUnlockReverseMap;

    public Dictionary<EnemyTheme, int> dragonThemeUnlockMap;
    Dictionary<int, EnemyTheme> dragonThemeUnlockReverseMap;

    public Dictionary<Animals, int> animalUnlockMap;
    Dictionary<int, Animals> animalUnlockReverseMap;

    public Dictionary<BoostType, int> boostUnlockMap;
    Dictionary<int, BoostType> boostUnlockReverseMap;

    /// <summary>
    /// Yields DRAGON_DOUBLE_BOSS_GAP (100) when the recorded in-app purchase total is above zero or
    /// GlobalTierValue is at least 5, otherwise AD_LEVEL (11).
    /// </summary>
    public static int MIN_LEVEL_FOR_AD
    {
        get
        {
            if (LocalAnalytics.Instance.GetDollarsInAppPurchase() > 0 ||
                AdvManager.Instance.GlobalTierValue >= 5)
                return DRAGON_DOUBLE_BOSS_GAP;
            else
                return AD_LEVEL;
        }
    }

    /// <summary>
    /// Every unlock comparison uses this value, so a zero or negative save reads as 1 and anything
    /// above 4000 reads as 4000.
    /// </summary>
    public int MaxLevelUnlocked
    {
        get { return Mathf.Clamp(LevelPlayerPrefs.GetMaxUnlockedLevel(), 1, 4000); }
    }

    public void Initialize()
    {
        // Gates sit one past each multiple of WORLD_SIZE: i = 1 gives 21, i = 2 gives 41, up to
        // 201 * 20 + 1 = 4021, in ascending order as GetMyRegion needs. Entries are appended, so
        // the list holds exactly these 201 only after a single call.
        var gateLevelCount = 201;

        for (int i = 1; i <= gateLevelCount; i++)
        {
            ValidateEditor(WORLD_SIZE*i+1);
            gateLevels.Add(WORLD_SIZE * i + 1);
        }

        characterThemeUnlockMap = new Dictionary<CharacterTheme, int>
        {
            {CharacterTheme.Random, 0},
            {CharacterTheme.PlrCharacter_1, 0},
            {CharacterTheme.PlrCharacter_2, 45},
            {CharacterTheme.PlrCharacter_3, 200},
            {CharacterTheme.PlrCharacter_4, 300},
        };

        dragonThemeUnlockMap = new Dictionary<EnemyTheme, int>
        {
            {EnemyTheme.Random, 0},
            {EnemyTheme.Minion_First, 20},
            {EnemyTheme.Minion_Second, 40},
            {EnemyTheme.Minion_Third, 60},
            {EnemyTheme.Boss, DRAGON_DOUBLE_BOSS_GAP},
        };

        boostUnlockMap = new Dictionary<BoostType, int>
        {
            {BoostType.Bomb, 7},
            {BoostType.Magic, 8},
            {BoostType.Arrow, 30},
            {BoostType.DoubleScore, 56},
            {BoostType.Fireball, 76},
            {BoostType.PlusBalls, 249},
            {BoostType.Snake, 349},
            {BoostType.ThreeBubbles, 9995},
            {BoostType.PeekUp, 9999},
        };

        babyBirdThemeUnlockMap = new Dictionary<RescueBirdTheme, int>
        {
            {RescueBirdTheme.Attacking_Bird_First, 0},
            {RescueBirdTheme.FlyAway_Bird_Pink, 0},
            {RescueBirdTheme.FlyAway_Bird_Green, 0},
            {RescueBirdTheme.FlyAway_Bird_Yellow, 0},
            {RescueBirdTheme.FlyAway_Bird_Purple, 0},
            {RescueBirdTheme.FlyAway_Bird_Blue, 0},
            {RescueBirdTheme.FlyAway_Bird_Red, 0},
            {RescueBirdTheme.Attacking_Bird_Second,9998},
            {RescueBirdTheme.Bird_DarkGreen_Obsolete, 9997},
            {RescueBirdTheme.Bird_LightGreen_Obsolete, 9996},
        };

        animalUnlockMap = new Dictionary<Animals, int>
        {
            {Animals.AniObsolete1, 0},
            {Animals.AniObsolete2, 0},
            {Animals.AniObsolete3, 0},
            {Animals.AniObsolete4, 0},

            {Animals.Bg_Creature_1, 0},
            {Animals.Bg_Creature_2, 3},
            {Animals.Bg_Creature_3, 18},
            {Animals.Bg_Creature_4, 78},
        };

        newBalls = new List<NewBall>()
        {
            new NewBall(12, BubbleType.BLACK_STONE),
            new NewBall(14, BubbleType.THUNDERBALL),
            new NewBall(21, BubbleType.STAR_BUBBLE),
            new NewBall(24, BubbleType.FROST_BUBBLE),
            new NewBall(44, BubbleType.STONE_BUBBLE),
            new NewBall(41, BubbleType.SKELETON_BUBBLE),
            new NewBall(47, BubbleType.MUSHROOM),
            new NewBall(69, BubbleType.STAR_BUBBLE),
            new NewBall(75, BubbleType.MUSHROOM),
            new NewBall(90, BubbleType.SKELETON_BUBBLE),
            new NewBall(119, BubbleType.SMILEY_BUBBLE),
            new NewBall(125, BubbleType.SMILEY_BUBBLE),
        };

        // The test map replaces the dragon levels before the reverse maps are built, so IsUnlocked
        // and ToUnlockDragonTheme both use levels 1 to 5; Random has no entry here, so
        // IsUnlocked(EnemyTheme.Random) returns false in test builds.
        if (AppConfig.TEST)
        {
            dragonThemeUnlockMap = new Dictionary<EnemyTheme, int>
            {
                {EnemyTheme.Minion_First, 1},
                {EnemyTheme.Minion_Second, 2},
                {EnemyTheme.Minion_Third, 3},
                {EnemyTheme.MiniBoss, 4},
                {EnemyTheme.Boss, 5},
            };
        }

        babyBirdThemeUnlockReverseMap = new Dictionary<int, RescueBirdTheme>();
        foreach (var unlockMap in babyBirdThemeUnlockMap)
        {
            ValidateEditor(unlockMap.Value);
            // Only positive levels are reversed: a level of 0 means available from the start and
            // never raises an unlock, and many items share 0, which would collide as keys.
            if (unlockMap.Value > 0)
            {
                babyBirdThemeUnlockReverseMap.Add(unlockMap.Value, unlockMap.Key);
            }
        }

        characterThemeUnlockReverseMap = new Dictionary<int, CharacterTheme>();
        foreach (var unlockMap in characterThemeUnlockMap)
        {
            ValidateEditor(unlockMap.Value);
            if (unlockMap.Value > 0)
            {
                characterThemeUnlockReverseMap.Add(unlockMap.Value, unlockMap.Key);
            }
        }
        dragonThemeUnlockReverseMap = new Dictionary<int, EnemyTheme>();
        foreach (var unlockMap in dragonThemeUnlockMap)
        {
            ValidateEditor(unlockMap.Value);
            if (unlockMap.Value > 0)
            {
                dragonThemeUnlockReverseMap.Add(unlockMap.Value, unlockMap.Key);
            }
        }
        animalUnlockReverseMap = new Dictionary<int, Animals>();
        foreach (var unlockMap in animalUnlockMap)
        {
            if (unlockMap.Key == Animals.AniObsolete3 || unlockMap.Key == Animals.AniObsolete2 ||
                unlockMap.Key == Animals.AniObsolete1 || unlockMap.Key == Animals.AniObsolete4)
            {
                ValidateEditor(unlockMap.Value);
            }
            if (unlockMap.Value > 0)
            {
                animalUnlockReverseMap.Add(unlockMap.Value, unlockMap.Key);
            }
        }
        boostUnlockReverseMap = new Dictionary<int, BoostType>();
        foreach (var unlockMap in boostUnlockMap)
        {
            ValidateEditor(unlockMap.Value);
            if (unlockMap.Value > 0)
            {
                boostUnlockReverseMap.Add(unlockMap.Value, unlockMap.Key);
            }
        }
    }

    void ValidateEditor(int level)
    {
    }

    /// <summary>
    /// Returns false before Initialize (null map) or for an item with no entry, otherwise true once
    /// its level is at most MaxLevelUnlocked, e.g. Bg_Creature_3 at 18 is unlocked when the save
    /// reads 18 or more.
    /// </summary>
    public bool IsUnlocked(Animals anim)
    {
        if (animalUnlockMap == null)
            return false;
        if (!animalUnlockMap.ContainsKey(anim))
            return false;
        return animalUnlockMap[anim] <= MaxLevelUnlocked;
    }

    public bool IsUnlocked(RescueBirdTheme babyBirdTheme)
    {
        if (babyBirdThemeUnlockMap == null)
            return false;
        if (!babyBirdThemeUnlockMap.ContainsKey(babyBirdTheme))
            return false;
        return babyBirdThemeUnlockMap[babyBirdTheme] <= MaxLevelUnlocked;
    }

    public bool IsUnlocked(CharacterTheme characterTheme)
    {
        if (characterThemeUnlockMap == null)
            return false;
        if (!characterThemeUnlockMap.ContainsKey(characterTheme))
            return false;
        return characterThemeUnlockMap[characterTheme] <= MaxLevelUnlocked;
    }

    public bool IsUnlocked(EnemyTheme dragon)
    {
        if (dragonThemeUnlockMap == null)
            return false;
        if (!dragonThemeUnlockMap.ContainsKey(dragon))
            return false;
        return dragonThemeUnlockMap[dragon] <= MaxLevelUnlocked;
    }

    /// <summary>
    /// Same rule for boosts: Arrow at 30 is locked at 29 and unlocked from 30, while ThreeBubbles
    /// at 9995 stays locked because MaxLevelUnlocked never exceeds 4000.
    /// </summary>
    public bool IsUnlocked(BoostType boost)
    {
        if (boostUnlockMap == null)
            return false;
        if (!boostUnlockMap.ContainsKey(boost))
            return false;
        return boostUnlockMap[boost] <= MaxLevelUnlocked;
    }

    /// <summary>
    /// Finds the animal that unlocks exactly at level. With unlockOneTimeOnly it answers only while
    /// level equals MaxLevelUnlocked: level 78 yields Bg_Creature_4 while the save reads 78, and
    /// None once it reads 79. Throws before Initialize, since the reverse map is still null.
    /// </summary>
    public Animals ToUnlockAnimal(int level, bool unlockOneTimeOnly = false)
    {
        if (animalUnlockReverseMap.ContainsKey(level))
        {
            if (!unlockOneTimeOnly || level == MaxLevelUnlocked)
            {
                return animalUnlockReverseMap[level];
            }
        }
        return Animals.None;
    }

    public RescueBirdTheme ToUnlockBabyBirdTheme(int level, bool unlockOneTimeOnly = false)
    {
        if (babyBirdThemeUnlockReverseMap.ContainsKey(level))
        {
            if (!unlockOneTimeOnly || level == MaxLevelUnlocked)
            {
                return babyBirdThemeUnlockReverseMap[level];
            }
        }
        return RescueBirdTheme.None;
    }

    public CharacterTheme ToUnlockCharacterTheme(int level, bool unlockOneTimeOnly = false)
    {
        if (characterThemeUnlockReverseMap.ContainsKey(level))
        {
            if (!unlockOneTimeOnly || level == MaxLevelUnlocked)
            {
                return characterThemeUnlockReverseMap[level];
            }
        }
        return CharacterTheme.None;
    }

    public EnemyTheme ToUnlockDragonTheme(int level, bool unlockOneTimeOnly = false)
    {
        if (dragonThemeUnlockReverseMap.ContainsKey(level))
        {
            if (!unlockOneTimeOnly || level == MaxLevelUnlocked)
            {
                return dragonThemeUnlockReverseMap[level];
            }
        }
        return EnemyTheme.None;
    }

    /// <summary>
    /// Same lookup for boosts: level 7 yields Bomb, level 9 yields None because no boost sits
    /// there.
    /// </summary>
    public BoostType ToUnlockBoost(int level, bool unlockOneTimeOnly = false)
    {
        if (boostUnlockReverseMap.ContainsKey(level))
        {
            if (!unlockOneTimeOnly || level == MaxLevelUnlocked)
            {
                return boostUnlockReverseMap[level];
            }
        }
        return BoostType.None;
    }

    public List<NewBall> newBalls = new List<NewBall>();

    /// <summary>
    /// Index into this list is the region or gate number used by the methods below; index 0 is
    /// level 21.
    /// </summary>
    List<int> gateLevels = new List<int>();

    /// <summary>
    /// A gate is open once its level is at most MaxLevelUnlocked; an out-of-range index logs an
    /// error and reports closed.
    /// </summary>
    public bool IsGateUnlocked(int myIndex)
    {
        if (myIndex < 0 || myIndex >= gateLevels.Count)
        {
            WelrinorLog.Error("Invalid gate index: " + myIndex);
            return false;
        }

        return gateLevels[myIndex] <= MaxLevelUnlocked;
    }

    /// <summary>
    /// True only for the gate whose level equals LevelSelectController.NewUnlockedLevel while that
    /// level is also the frontier, e.g. index 1 (level 41) when both read 41; once MaxLevelUnlocked
    /// moves past 41 it turns false.
    /// </summary>
    public bool AmUnlocking(int myIndex)
    {
        if (myIndex < 0 || myIndex >= gateLevels.Count)
        {
            WelrinorLog.Error("Invalid gate index: " + myIndex);
            return false;
        }

        return ((gateLevels[myIndex] == LevelSelectController.NewUnlockedLevel) &&
                (LevelSelectController.NewUnlockedLevel == MaxLevelUnlocked));
    }

    /// <summary>
    /// Gate levels are distinct, so at most one index can satisfy AmUnlocking.
    /// </summary>
    public bool IsAnyAchievementBoxToReward()
    {
        for (int i = 0; i < gateLevels.Count; i++)
        {
            if (AmUnlocking(i))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Same scan as IsAnyAchievementBoxToReward.
    /// </summary>
    public bool IsAnyGateToUnlock()
    {
        for (int i = 0; i < gateLevels.Count; i++)
        {
            if (AmUnlocking(i))
                return true;
        }
        return false;
    }

    /// <summary>
    /// True only when an animal unlocks at this level and the level is the current frontier,
    /// through the one-time form of ToUnlockAnimal.
    /// </summary>
    public bool IsAnyAnimalUnlocking(int level)
    {
        return ToUnlockAnimal(level, true) != Animals.None;
    }

    public bool IsAnyBoostUnlocking(int level)
    {
        return ToUnlockBoost(level, true) != BoostType.None;
    }

    /// <summary>
    /// Region is the index of the first gate above level: levels 1 to 20 give 0, 21 to 40 give 1
    /// (21 is not below gate 21). From 4021 on it logs a warning and returns the last index, 200.
    /// </summary>
    public int GetMyRegion(int level)
    {
        for (int i = 0; i < gateLevels.Count; i++)
        {
            if (level < gateLevels[i])
				return i;
        }
        Debug.LogWarning("GetMyRegion = " + level);
        return gateLevels.Count - 1;
    }

    /// <summary>
    /// E.g. MaxLevelUnlocked 30 returns 1, since gate 21 is open and gate 41 is not.
    /// </summary>
    public int GetFirstLockedGateRegion()
    {
        for (int i = 0; i < gateLevels.Count; i++)
        {
            if (gateLevels[i] > MaxLevelUnlocked)
                return i;
        }

        return -1;
    }

    public int GetUnlockingGateRegion()
    {
        for (int i = 0; i < gateLevels.Count; i++)
        {
            if (AmUnlocking(i))
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Last level before the first locked gate: MaxLevelUnlocked 30 finds gate 41 and returns 40,
    /// capped at 4000.
    /// </summary>
    public int GetCamLockLevel()
    {
        for (int i = 0; i < gateLevels.Count; i++)
        {
            if (gateLevels[i] > MaxLevelUnlocked)
               return Mathf.Min(4000, gateLevels[i] - 1);
        }
        return 4000;
    }

    /// <summary>
    /// PlrCharacter_1 is always a candidate and the others only once unlocked, so Random is never
    /// picked.
    /// </summary>
    public CharacterTheme GetRandomUnlockedCharacter()
    {
        var unlockedCharacters = new List<CharacterTheme> {CharacterTheme.PlrCharacter_1};
        if (Instance.IsUnlocked(CharacterTheme.PlrCharacter_3))
            unlockedCharacters.Add(CharacterTheme.PlrCharacter_3);
        if (Instance.IsUnlocked(CharacterTheme.PlrCharacter_4))
            unlockedCharacters.Add(CharacterTheme.PlrCharacter_4);
        if (Instance.IsUnlocked(CharacterTheme.PlrCharacter_2))
            unlockedCharacters.Add(CharacterTheme.PlrCharacter_2);
        return WelrinorRandom.pickRandom(unlockedCharacters);
    }

    /// <summary>
    /// static readonly fixes only the list reference; the contents of these shared lists can still
    /// be changed by any caller.
    /// </summary>
    public static readonly List<int> IOS_NATIVE_RATE_LEVELS = new List<int> {
        20,
        60,
        100,
        200,
        300,
        400,
        500, 
        600, 
        750,
        900,
        1050,
        1200,
        1400,
        1600,
        1800,
        2000
    };

    public const float AD_INITIAL_DELAY = 1f;
    public const int AD_LEVEL = 11;
    public const int SaleButtonUnlockLevel = 5;
    public const int CrossPromoteLevelGame = 21;
    public const int CrossPromoteLevelMap = 16;
    public const int ShowAdMapPopup = 8;
    public const int LocalGiftUnlockLevel = 9;
    public const int DIRECT_APP_STORE_LEVEL = 41;
    public const int REWARDED_VIDEO_BUTTON_LEVEL = 24;
    public const int MIN_FB_INVITE_POPUP_LEVEL = 10;
    public const int MIN_FB_CONNECT_POPUP_LEVEL = 399;
    public const int GOOGLE_EXTERNAL_PERMISSION_LEVEL = 31;
    public const int InAppProductUnlockLevel = 11;

   /// <summary>
   /// The first entry reuses CrossPromoteLevelGame, so changing that constant moves this threshold
   /// too.
   /// </summary>
   public static readonly List<int> RATE_LEVELS = new List<int>() {
       CrossPromoteLevelGame,
       61,
       101,
       201,
       301,
       501,
       751,
       1201,
       1401,
       1801,
       2000
    };

    public const int NO_ADS_OBJECT_LEVEL = 0;

    /// <summary>
    /// The first entry likewise follows MIN_FB_INVITE_POPUP_LEVEL.
    /// </summary>
    public static readonly List<int> WELCOME_PACK_LEVEL = new List<int> {MIN_FB_INVITE_POPUP_LEVEL, 22};

    public const int WORLD_SIZE = 20;
    public const int UNIQUE_WORLDS = 12;
    public const int SpinWheelUnlockLevel = 15;
    public const int QuestUnlockLevel = 15;

    public const int MIN_COLOR_SHUFFLE_LEVEL = 25;

    public const int FB_INVITE_LEVEL = 23;

    public const int SOCIAL_REWARD_LEVEL = 50;

    public const float WORLD_SPRITE_SIZE = 15.36004f;

    public const int DRAGON_GAP = 20;

    public const int DRAGON_MINI_BOSS_GAP = 50;
    /// <summary>
    /// Also the normal Boss unlock level and one MIN_LEVEL_FOR_AD result, so changing it moves
    /// both.
    /// </summary>
    public const int DRAGON_DOUBLE_BOSS_GAP = 100;
}
