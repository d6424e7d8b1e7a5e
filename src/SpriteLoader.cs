/*
 * Holds inspector-assigned sprites and prefabs in serializable nested groups, and turns game enums
 * into the matching asset. Most lookups are plain switches over those fields. They return null,
 * sometimes after logging, when the enum value has no case. GetLevel chains calls: it asks
 * UnlockManager for a level's region and uses that as an index into views. It then searches
 * levelSprites for the set whose theme matches that view. GetLevelUpIcon picks a levelUp sprite by
 * which boosts UnlockManager reports as unlocked. StopTime, a separate component, halts TimeScalor
 * for as long as its GameObject is enabled.
 */
using UnityEngine;
using Welrinor;

/// <summary>
/// Every field is set in the inspector and nothing here fills or checks them, so an unassigned slot
/// comes back as null from the lookups.
/// </summary>
public class SpriteLoader : WelrinorSingletonSafe<SpriteLoader> {
    [System.Serializable]
    public class Effects {
        public GameObject PowerMapButton;
        public GameObject DragonDeathEffect;
        public GameObject gateWall;

        public GameObject minionMapButton;
        public GameObject miniBossMapButton;
        public GameObject doubleBossMapButton;

        public GameObject minionMapButtonDestroyed;
        public GameObject miniBossMapButtonDestroyed;
        public GameObject doubleBossMapButtonDestroyed;
    }
    public Effects effects;

    [System.Serializable]
    public class BoostButtonSprites {
        public Sprite locked;
        public Sprite arrow;
        public Sprite color;
        public Sprite bomb;
        public Sprite peek;
        public Sprite threebubble;
        public Sprite doubleScore;
        public Sprite pluballs;
        public Sprite snake;
        public Sprite fireball;
        public Sprite splash;
    }
    public BoostButtonSprites boostButton;
    
    [System.Serializable]
    public class BoostIconSprites {
        public Sprite arrow;
        public Sprite color;
        public Sprite bomp;
        public Sprite peek;
        public Sprite threebubble;
        public Sprite doubleScore;
        public Sprite pluballs;
        public Sprite snake;
        public Sprite fireball;
        public Sprite splash;
    }
    public BoostIconSprites boostIcon;

    [System.Serializable]
    public class QuestBoostIconSprites {
        public Sprite arrow; // ARROW
        public Sprite color;    // COLORFUL
        public Sprite bomb;     // BOMB
        public Sprite peek;
        public Sprite threebubble;
        public Sprite doubleScore;
        public Sprite plusballs;
        public Sprite snake;    // SNAKE
        public Sprite fireball; // FIREBALL
        public Sprite goldGems; // GEMS
        public Sprite life;     // LIFE
        public Sprite locked;
    }
    public QuestBoostIconSprites questBoostIcon;

    [System.Serializable]
    public class GemSprites {
        public Sprite goldIcon;
        public Sprite goldSmall;
        public Sprite goldMedium;
        public Sprite goldLarge;
        public Sprite goldExtraLarge;
		public Sprite goldExtraExtraLarge;
    }
    public GemSprites inAppItems;

	[System.Serializable]
	public class PackSprites {
        public Sprite welcome;
		public Sprite premium;
        public Sprite independence;
        public Sprite christmas;
	}
	public PackSprites packSprites;

    [System.Serializable]
    public class ItemSprites
    {
        public Sprite life;
        /// <summary>
        /// GetLevelUpIcon reads indices 0, 1 and 2, so this array needs at least three entries or
        /// that call throws IndexOutOfRangeException.
        /// </summary>
        public Sprite[] levelUp;
    }
    public ItemSprites itemSprites;

	[System.Serializable]
	public class Frames {
		public Sprite defaultFrame;
		public Sprite invitableFrame;
	}
	public Frames frames;

    [System.Serializable]
    public class OtherSprites
    {
        public Sprite giftBox;
        public Sprite adminGift;
        public Sprite warningIcon;

        public Sprite leaderboardStar;
        public Sprite invitableStar;
        public Sprite questStar;
        public Sprite winnerCrown;
        public Sprite comingSoon;
        public Sprite purchaseFailed;
        public Sprite bubbleHeart;
        public Sprite inviteFriends;

    }
    public OtherSprites others;
    
    public Sprite emptyStar;
    public Sprite fillStar;
    public Sprite iconStarPopUp;
	
    [System.Serializable]
    public class BubbleHelpSprites
    {
        public Sprite thunderBall;
        public Sprite blackStone;
        public Sprite frostBubble;
        public Sprite starBubble;
        public Sprite skeletonBubble;
        public Sprite stoneBubble;
        public Sprite mushroom;
        public Sprite smileyBubble;
    }
    public BubbleHelpSprites bubbleSprites;

    /// <summary>
    /// Same layout as bubbleSprites, but GetSpecialBubbleSprite reads only thunderBall, starBubble,
    /// skeletonBubble and smileyBubble, so the other slots can stay empty.
    /// </summary>
    public BubbleHelpSprites specialbubbleSprites;

    [System.Serializable]
    public class AnimalIcons
    {
        public Sprite creature_1;
        public Sprite creature_2;
        public Sprite creature_3;
        public Sprite creature_4;
    }
    public AnimalIcons animalIcon;

    [System.Serializable]
    public class RescueBirdsIcons
    {
        public Sprite birdyBlue;
        public Sprite birdyDarkGreen;
        public Sprite birdyGreen;
        public Sprite birdyRed;
        public Sprite birdyYellow;
        public Sprite birdyLightGreen;
        public Sprite birdyPink; 
        public Sprite birdyPurple;
        public Sprite attackingBirdFirst;
        public Sprite attackingBirdSecond;
    }
    public RescueBirdsIcons babyBirdIcon;

    [System.Serializable]
    public class EnemyIcons
    {
        public Sprite minionFirst;
        public Sprite minionSecond;
        public Sprite minionThird;
        public Sprite miniBoss;
        public Sprite boss;
    }
    public EnemyIcons dragonIcon;

    [System.Serializable]
    public class CharacterIcons
    {
        public Sprite ply_Character_1;
        public Sprite ply_Character_2;
        public Sprite ply_Character_3;
        public Sprite ply_Character_4;
        public Sprite ply_Character_5;
        public Sprite ply_Character_6;
        public Sprite ply_Character_7;
    }
    public CharacterIcons characterIcon;
    /// <summary>
    /// Same layout as characterIcon, read for the crying variant with the same four cases.
    /// </summary>
    public CharacterIcons characterCryingIcon;

    [System.Serializable]
    public class HostSprites
    {
        public Sprite StarEarn;
        public Sprite CoinSpecialOffer;
    }
    public HostSprites hostSprites;

    [System.Serializable]
    public class MapButtonIcons {
        public Sprite localGift;
        public Sprite spinWheel;
        public Sprite quest;
    }
    public MapButtonIcons mapIcon;

	[System.Serializable]
	public class LevelButtonThemeSet {
		public LevelButtonTheme theme;
		public GameObject buttonPrefab;
		public Sprite currentLevel;
		public Sprite lockedLevel;
		public Sprite unlockedLevel;
		public Sprite zeroStar;
		public Sprite oneStar;
		public Sprite twoStar;
		public Sprite threeStar;
	}
	/// <summary>
	/// Searched in order by GetLevel, so if two entries share a theme the earlier one wins; also
	/// the pool for its random fallback.
	/// </summary>
	public LevelButtonThemeSet[] levelSprites;

	[System.Serializable]
	public class GameView {
        public LevelButtonTheme levelButton;
        public WallColor wallColor;
        public string topBgName;
        public string bgClipName;
	}
	/// <summary>
	/// Index 0 doubles as the fallback view whenever a region number falls outside this array.
	/// </summary>
	public GameView[] views;

    /// <summary>
    /// Example: with three views, region 2 reads views[2] and its levelButton theme is looked up in
    /// levelSprites, while region 5 or -1 logs an error and reads views[0] instead.
    /// </summary>
    public LevelButtonThemeSet GetLevel(int level) {
		int view = UnlockManager.Instance.GetMyRegion(level);
		// Bad regions are clamped to 0 instead of throwing, so views must hold at least one entry.
		if (view < 0 || view >= views.Length) {
			WelrinorLog.Error("Invalid Index: " + view + " for level : " + level, null);
			view = 0;
		}
		foreach (var _theme in levelSprites) {
			if (_theme.theme == views[view].levelButton) {
				return _theme;
			}
		}
		// Reached only when no entry's theme matches, so the result can differ between calls and
		// may not match the region's look.
		return WelrinorRandom.pickRandom(levelSprites);
    }

    /// <summary>
    /// Unlike most lookups here, an unmapped type is logged before null is returned.
    /// </summary>
    public Sprite GetBubbleSprite(BubbleType bubbleType)
    {
        switch (bubbleType)
        {
            case BubbleType.THUNDERBALL:     return bubbleSprites.thunderBall;
            case BubbleType.BLACK_STONE:     return bubbleSprites.blackStone;
            case BubbleType.FROST_BUBBLE:    return bubbleSprites.frostBubble;
            case BubbleType.STAR_BUBBLE:     return bubbleSprites.starBubble;
            case BubbleType.SKELETON_BUBBLE: return bubbleSprites.skeletonBubble;
            case BubbleType.STONE_BUBBLE:    return bubbleSprites.stoneBubble;
            case BubbleType.MUSHROOM:        return bubbleSprites.mushroom;
            case BubbleType.SMILEY_BUBBLE:   return bubbleSprites.smileyBubble;
        }
        WelrinorLog.Error("Unknown bubble type: " + bubbleType, null);
        return null;
    }

    /// <summary>
    /// Only four bubble types have a special sprite; every other type returns null without logging,
    /// so null here means no special look.
    /// </summary>
    public Sprite GetSpecialBubbleSprite(BubbleType bubbleType)
    {
        switch (bubbleType)
        {
            case BubbleType.THUNDERBALL: return specialbubbleSprites.thunderBall;
            case BubbleType.STAR_BUBBLE: return specialbubbleSprites.starBubble;
            case BubbleType.SKELETON_BUBBLE: return specialbubbleSprites.skeletonBubble;
            case BubbleType.SMILEY_BUBBLE: return specialbubbleSprites.smileyBubble;
        }

        return null;
    }
    
    /// <summary>
    /// Boost types without a case fall through to null with no log.
    /// </summary>
    public Sprite GetBoostButtonSprite(BoostType boostType)
    {
        switch (boostType)
        {
            case BoostType.Magic: return boostButton.color;
            case BoostType.Bomb: return boostButton.bomb;
            case BoostType.Arrow: return boostButton.arrow;
            case BoostType.PlusBalls: return boostButton.pluballs;
            case BoostType.Snake: return boostButton.snake;
            case BoostType.Fireball: return boostButton.fireball;
            case BoostType.ThreeBubbles: return boostButton.threebubble;
            case BoostType.PeekUp: return boostButton.peek;
            case BoostType.DoubleScore: return boostButton.doubleScore;
            case BoostType.Splash: return boostButton.splash;
        }
        return null;
    }

    /// <summary>
    /// Mirrors GetBoostButtonSprite case for case, reading boostIcon instead.
    /// </summary>
    public Sprite GetBoostIconSprite(BoostType boostType)
    {
        switch (boostType)
        {
            case BoostType.Magic: return boostIcon.color;
            case BoostType.Bomb: return boostIcon.bomp;
            case BoostType.Arrow: return boostIcon.arrow;
            case BoostType.PlusBalls: return boostIcon.pluballs;
            case BoostType.Snake: return boostIcon.snake;
            case BoostType.Fireball: return boostIcon.fireball;
            case BoostType.ThreeBubbles: return boostIcon.threebubble;
            case BoostType.PeekUp: return boostIcon.peek;
            case BoostType.DoubleScore: return boostIcon.doubleScore;
            case BoostType.Splash: return boostIcon.splash;
        }
        return null;
    }

    /// <summary>
    /// Only PlrCharacter_1 to PlrCharacter_4 are mapped; any other value, such as
    /// CharacterTheme.Random, logs an error and returns null.
    /// </summary>
    public Sprite GetCharacterIcon(CharacterTheme character)
    {
        switch (character)
        {
            case CharacterTheme.PlrCharacter_1: return characterIcon.ply_Character_1;
            case CharacterTheme.PlrCharacter_2: return characterIcon.ply_Character_2;
            case CharacterTheme.PlrCharacter_3: return characterIcon.ply_Character_3;
            case CharacterTheme.PlrCharacter_4: return characterIcon.ply_Character_4;
            default:
                WelrinorLog.Error("GetCharacterIcon: Invalid character: " + character, null);
                return null;
        }
    }

    /// <summary>
    /// Same four cases as GetCharacterIcon, reading characterCryingIcon instead.
    /// </summary>
    public Sprite GetCharacterCryingIcon(CharacterTheme character)
    {
        switch (character)
        {
            case CharacterTheme.PlrCharacter_1: return characterCryingIcon.ply_Character_1;
            case CharacterTheme.PlrCharacter_2: return characterCryingIcon.ply_Character_2;
            case CharacterTheme.PlrCharacter_3: return characterCryingIcon.ply_Character_3;
            case CharacterTheme.PlrCharacter_4: return characterCryingIcon.ply_Character_4;
            default:
                WelrinorLog.Error("GetCharacterCryingIcon: Invalid character: " + character, null);
                return null;
        }
    }

    /// <summary>
    /// Values other than the four Bg_Creature entries return null silently.
    /// </summary>
    public Sprite GetAnimalIcon(Animals animal)
    {
        switch (animal)
        {
            case Animals.Bg_Creature_1: return animalIcon.creature_1;
            case Animals.Bg_Creature_2: return animalIcon.creature_2;
            case Animals.Bg_Creature_3: return animalIcon.creature_3;
            case Animals.Bg_Creature_4: return animalIcon.creature_4;
        }
        return null;
    }

    /// <summary>
    /// Each listed theme maps to one slot; any other value returns null with no log.
    /// </summary>
    public Sprite GetBabyBirdIcon(RescueBirdTheme babybird)
    {
        switch (babybird)
        {
            case RescueBirdTheme.FlyAway_Bird_Blue: return babyBirdIcon.birdyBlue;
            case RescueBirdTheme.FlyAway_Bird_Red: return babyBirdIcon.birdyRed;
            case RescueBirdTheme.FlyAway_Bird_Yellow: return babyBirdIcon.birdyYellow;
            case RescueBirdTheme.FlyAway_Bird_Green: return babyBirdIcon.birdyGreen;
            case RescueBirdTheme.FlyAway_Bird_Pink: return babyBirdIcon.birdyPink;
            case RescueBirdTheme.FlyAway_Bird_Purple: return babyBirdIcon.birdyPurple;
            case RescueBirdTheme.Attacking_Bird_First: return babyBirdIcon.attackingBirdFirst;
            case RescueBirdTheme.Attacking_Bird_Second: return babyBirdIcon.attackingBirdSecond;
            case RescueBirdTheme.Bird_DarkGreen_Obsolete: return babyBirdIcon.birdyDarkGreen;
            case RescueBirdTheme.Bird_LightGreen_Obsolete: return babyBirdIcon.birdyLightGreen;
        }
        return null;
    }

    /// <summary>
    /// Values without a case, such as EnemyTheme.Random, return null.
    /// </summary>
    public Sprite GetDragonIcon(EnemyTheme dragon)
    {
        switch (dragon)
        {
            case EnemyTheme.Minion_First: return dragonIcon.minionFirst;
            case EnemyTheme.Minion_Second: return dragonIcon.minionSecond;
            case EnemyTheme.Minion_Third: return dragonIcon.minionThird;
            case EnemyTheme.MiniBoss: return dragonIcon.miniBoss;
            case EnemyTheme.Boss: return dragonIcon.boss;
        }
        return null;
    }

    /// <summary>
    /// Checks the highest unlock first: Snake unlocked gives levelUp[2], else Fireball gives
    /// levelUp[1], else levelUp[0]; with both unlocked, Snake wins.
    /// </summary>
    public Sprite GetLevelUpIcon()
    {
        if (UnlockManager.Instance.IsUnlocked(BoostType.Snake)) return WelrinorSingletonSafe<SpriteLoader>.Instance.itemSprites.levelUp[2];
        if (UnlockManager.Instance.IsUnlocked(BoostType.Fireball)) return WelrinorSingletonSafe<SpriteLoader>.Instance.itemSprites.levelUp[1];
        return WelrinorSingletonSafe<SpriteLoader>.Instance.itemSprites.levelUp[0];
    }

    /// <summary>
    /// Unlike the other lookups, an unknown type logs an error and returns the locked sprite rather
    /// than null.
    /// </summary>
    public Sprite GetQuestGiftIcon(GiftManager.GiftType type) {
        switch(type) {
            case GiftManager.GiftType.ARROW: return questBoostIcon.arrow;
            case GiftManager.GiftType.BOMB: return questBoostIcon.bomb;
            case GiftManager.GiftType.COLORFUL: return questBoostIcon.color;
            case GiftManager.GiftType.FIREBALL: return questBoostIcon.fireball;
            case GiftManager.GiftType.SNAKE: return questBoostIcon.snake;
            case GiftManager.GiftType.GEMS: return questBoostIcon.goldGems;
            case GiftManager.GiftType.LIFE: return questBoostIcon.life;
        }
        WelrinorLog.Error("GiftManager.GetQuestGiftIcon: Unknown gift Icon : " + type, null);
        return questBoostIcon.locked;
    }
}

/// <summary>
/// Ties a game-time pause to this GameObject being active: enabling stops TimeScalor and disabling
/// starts it again.
/// </summary>
public class StopTime : MonoBehaviour {
    void OnEnable() {
        TimeScalor.Instance.StopTime();
    }

    void OnDisable() {
        // HasInstance is checked first so that disabling does not reach through Instance when no
        // TimeScalor exists, as can happen while objects are torn down.
        if (TimeScalor.HasInstance) {
            TimeScalor.Instance.StartTime();
        }
    }
}
