/*
 * The level's own state: balls left, score and star targets from the level config, the game
 * flags, the loaded bubble and the boosts active in this level. Start begins the level (tutorial,
 * pre-level boosts, reports); running out of balls offers the continue menu, and rescuing every
 * bird wins. Shooting and the board itself are not part of this class.
 */
using System.Collections.Generic;
using Welrinor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Awake reads the current level's balls, bird target and star scores from
/// GlobalData.LevelConfigDataMap, and Start then adds retry bonus balls, tells the monitors and
/// reporter the level began, and runs the level help before handing out the chosen boosts. Update
/// polls every frame: rescuing all birds calls Win, and running out of balls opens the continue
/// menu once, guarded by isContinueOffered until GameContinued clears it or GameOverAfterContinue
/// ends the level. The loaded and waiting bubbles are shared by the swap, the boost conversions and
/// the boost loading, which isLoadingBoost keeps to one at a time.
/// </summary>
public class GameplayController : WelrinorSingletonScene<GameplayController>
{
    /// <summary>
    /// GetBubbleId turns each of these into a BubbleIds value; Snake is the default branch there,
    /// so any value not listed maps to the snake bubble.
    /// </summary>
    public enum BoostBubbleType
    {
        Magic,
        Bomb,
        Fireball,
        Snake
    }

    // Board walls in world x; BombRadii cells outside them are hidden.
    public static float LeftWall = -3f;
    public static float RightWall = 3f;

    /// <summary>
    /// IsGameActive needs gameStarted and allLoadingDone set and gameEnded clear; Start sets the
    /// first two, and Win or GameOverAfterContinue set gameEnded, which stops Update.
    /// </summary>
    public bool gameStarted, allLoadingDone, gameEnded, gamePaused, levelCleared;
    public bool isPeeking, isGameAboutToWin, allBirdRescued, isBossDeathAnimationStart, canPlayNextLevel;
    public bool IsGameTouchActive { get; set; }

    public int requiredSquirrel;
    /// <summary>
    /// Stays three zeros when the level has no entry in the config map.
    /// </summary>
    public int[] starTargets = new int[3];
    public int currentScore;
    public int levelUpMinBalls;

    public Text txtRemainingBubble;
    public Canon canon;
    public ArrowController _shootArrow;
    public BubbleBoard _bubbleBoard;
    public Bubble _loadedBubble;
    public Bubble _waitingBubble;
    public bool _usingArrow, _displayingArrow;
    public GameplayScoreBoard scoreBoard;
    public BonusBubbleEffect plusBallsEffect;

    private int remainBubbles;
    private bool isLoadingBoost, hasBonusWaitingBubble, hasDoubleScore, hasPlusBalls, hasSplash;
    private bool plusBubbleEffectComplete, isContinueOffered;
    private Transform boostBubbleHolder;

    /// <summary>
    /// Every change, += included, goes through this setter, so the label always shows the count;
    /// e.g. a config of 30 balls plus 3 retry balls shows 33.
    /// </summary>
    public int remainBubbleShoot
    {
        get { return remainBubbles; }
        set
        {
            remainBubbles = value;
            if (txtRemainingBubble != null)
            {
                txtRemainingBubble.text = value.ToString();
            }
        }
    }

    /// <summary>
    /// Runs before Start, so the config balls are in place before Start adds the retry bonus to
    /// them; with no config entry the count stays 0 and Update offers the continue menu at once.
    /// </summary>
    void Awake()
    {
        base.Awake();
        IsGameTouchActive = true;
        GlobalData.LevelConfigData data;
        if (GlobalData.LevelConfigDataMap.TryGetValue(GlobalData.GetCurrentLevel(), out data))
        {
            remainBubbleShoot = data.Balls;
            requiredSquirrel = data.SquirrelBirds;
            starTargets = new int[] { data.StarOneScore, data.StarTwoScore, data.StarThreeScore };
        }
    }

    void Start()
    {
        int level = GlobalData.GetCurrentLevel();
        WelrinorSingleton<LevelUpMonitor>.Instance.LevelStarted(level);
        // Players who keep retrying a level get bonus balls.
        remainBubbleShoot += WelrinorSingleton<LevelUpMonitor>.Instance.GetExtraBalls(level);
        WelrinorSingleton<LevelPlayMonitor>.Instance.LevelStarted(level);
        WelrinorSingleton<BoostManager>.Instance.MarkPreLevelBoostUsed();
        // These two flags make IsGameActive true, so Update and the touch checks wait for this
        // point.
        allLoadingDone = true;
        gameStarted = true;
        if (scoreBoard != null)
        {
            scoreBoard.Initialize();
        }
        WelrinorSingletonScene<GameplayAnimReporter>.Instance.GameStarting();

        // The level's help runs first; the chosen boosts are awarded once it is gone.
        NewBallHelper helper = FindObjectOfType<NewBallHelper>();
        if (helper != null)
        {
            helper.ShowLevelHelp(AwardPreLevelBoosts);
        }
        else
        {
            AwardPreLevelBoosts();
        }
    }

    void AwardPreLevelBoosts()
    {
        WelrinorSingleton<BoostManager>.Instance.LevelStarted();
    }

    void Update()
    {
        if (!IsGameActive() || gamePaused)
        {
            return;
        }
        // Win sets gameEnded, so IsGameActive turns false and Win runs only once.
        if (allBirdRescued)
        {
            Win();
        }
        else if (remainBubbleShoot <= 0 && !isContinueOffered)
        {
            // Set before the menu opens so Lose and ShowContinueMenu fire once per run-out; it
            // also makes IsGameTouchable false while the menu is up.
            isContinueOffered = true;
            WelrinorSingletonScene<GameplayAnimReporter>.Instance.Lose();
            if (GameSceneController.HasInstance)
            {
                GameSceneController.Instance.ShowContinueMenu(true);
            }
        }
    }

    void Win()
    {
        int level = GlobalData.GetCurrentLevel();
        isGameAboutToWin = true;
        levelCleared = true;
        gameEnded = true;
        canPlayNextLevel = true;
        LevelPlayerPrefs.SetScore(level, currentScore);
        // The next level's unlock notice is recorded only when SetUnlock returns true.
        if (LevelPlayerPrefs.SetUnlock(level + 1))
        {
            LevelSelectController.NewUnlockedLevel = level + 1;
            LevelSelectController.NewLevelRewardRecieved = false;
        }
        // The star count is worked out from this run's score.
        WelrinorSingleton<WelrinorQuestManager>.Instance.LevelWon(LevelPlayerPrefs.GetStar(level, currentScore));
        WelrinorSingleton<GoalManager>.Instance.CompletedLevel(level);
        WelrinorSingleton<DalmelixGoalManager>.Instance.ReportLevelCompleted(level);
        WelrinorSingleton<GameServiceManager>.Instance.ReportAllLevelAchievements(level);
        WelrinorSingleton<LevelPlayMonitor>.Instance.LevelFinished(true, LevelSelectController.UsingLevelUp, currentScore);
        WelrinorSingletonScene<GameplayAnimReporter>.Instance.Win();
        if (GameSceneController.HasInstance)
        {
            GameSceneController.Instance.ShowWinMenu(true);
        }
    }

    public bool IsGameActive()
    {
        return gameStarted && allLoadingDone && !gameEnded;
    }

    public bool IsGameTouchable()
    {
        return IsGameActive() && IsGameTouchActive && !gamePaused && !isContinueOffered;
    }

    #region Continue

    public void AddMoreBall(int count)
    {
        remainBubbleShoot += count;
    }

    /// <summary>
    /// Clearing the flag re-arms Update, so if the balls are still 0 or fewer the continue menu
    /// opens again next frame; AddMoreBall has to come first.
    /// </summary>
    public void GameContinued()
    {
        isContinueOffered = false;
        if (GameSceneController.HasInstance)
        {
            GameSceneController.Instance.ShowContinueMenu(false);
        }
        WelrinorSingletonScene<GameplayAnimReporter>.Instance.Continue();
    }

    public void GameOverAfterContinue()
    {
        // Ends the level for Update, so no further continue is offered.
        gameEnded = true;
        WelrinorSingleton<LevelPlayMonitor>.Instance.LevelFinished(false, LevelSelectController.UsingLevelUp, currentScore);
        WelrinorSingletonScene<GameplayAnimReporter>.Instance.GameOver();
        if (GameSceneController.HasInstance)
        {
            GameSceneController.Instance.ContinueMenu.SetActive(false);
            GameSceneController.Instance.ShowLoseMenu(true);
        }
    }

    #endregion

    #region Loaded bubble and boost bubbles

    public bool HasLoadedBubble()
    {
        return _loadedBubble != null;
    }

    public Vector3 GetLoadedBubblePos()
    {
        // With no loaded bubble the cannon's own position stands in.
        return HasLoadedBubble() ? _loadedBubble.transform.position : canon.transform.position;
    }

    public bool CanLoadBoostBubble()
    {
        // A boost being loaded blocks a second one until BoostBubbleLoaded clears isLoadingBoost.
        return IsGameActive() && HasLoadedBubble() && !isLoadingBoost;
    }

    /// <summary>
    /// The character throws the boost in at the given animation speed; BoostBubbleLoaded ends the
    /// loading.
    /// </summary>
    public void LoadBoostBubble(BoostType boost, float speed)
    {
        // Set even when no character is present; only BoostBubbleLoaded clears it again.
        isLoadingBoost = true;
        CharacterItem character = WelrinorSingletonScene<LevelCharacterManager>.HasInstance
            ? WelrinorSingletonScene<LevelCharacterManager>.Instance.selectedCharacter : null;
        if (character != null)
        {
            character.SetPowerupAnim(speed);
        }
    }

    public void SetBoostBubble(Transform holder, int sortingOrder)
    {
        // Kept so that BoostBubbleLoaded can hide the holder afterwards.
        boostBubbleHolder = holder;
        holder.gameObject.SetActive(true);
        foreach (SpriteRenderer r in holder.GetComponentsInChildren<SpriteRenderer>())
        {
            r.sortingOrder = sortingOrder;
        }
    }

    public void BoostBubbleLoaded()
    {
        isLoadingBoost = false;
        if (boostBubbleHolder != null)
        {
            boostBubbleHolder.gameObject.SetActive(false);
        }
    }

    public void ConvertToBoostBubble(BoostBubbleType type)
    {
        ConvertToBoostBubble(GetBubbleId(type));
    }

    /// <summary>
    /// Only ID changes, so originalId still holds the kind the bubble was placed with; without a
    /// loaded bubble this does nothing.
    /// </summary>
    public void ConvertToBoostBubble(int bubbleId)
    {
        if (HasLoadedBubble())
        {
            _loadedBubble.ID = bubbleId;
        }
    }

    public bool HasLoadedBoostBall(BoostBubbleType type)
    {
        return HasLoadedBubble() && _loadedBubble.ID == GetBubbleId(type);
    }

    public bool HasLoadedBoostBall(List<int> bubbleIds)
    {
        return HasLoadedBubble() && bubbleIds.Contains(_loadedBubble.ID);
    }

    static int GetBubbleId(BoostBubbleType type)
    {
        switch (type)
        {
            case BoostBubbleType.Magic: return BubbleIds.MAGIC;
            case BoostBubbleType.Bomb: return BubbleIds.BOMB;
            case BoostBubbleType.Fireball: return BubbleIds.FIREBALL;
            default: return BubbleIds.SNAKE;
        }
    }

    /// <summary>
    /// A tap on the loaded or the waiting bubble swaps the two.
    /// </summary>
    public bool CheckSwap(Collider2D hit)
    {
        // Both bubbles must exist and the tap must hit one of them; any other hit returns false
        // and leaves the bubbles as they were.
        if (hit == null || _loadedBubble == null || _waitingBubble == null
            || (hit.gameObject != _loadedBubble.gameObject && hit.gameObject != _waitingBubble.gameObject))
        {
            return false;
        }
        // Positions and references are both swapped, so whatever sits in the loaded spot is always
        // _loadedBubble afterwards.
        Vector3 pos = _loadedBubble.transform.position;
        _loadedBubble.transform.position = _waitingBubble.transform.position;
        _waitingBubble.transform.position = pos;
        Bubble loaded = _loadedBubble;
        _loadedBubble = _waitingBubble;
        _waitingBubble = loaded;
        return true;
    }

    public void ResetArrow()
    {
        _usingArrow = false;
        _displayingArrow = false;
        if (canon != null)
        {
            canon.ResetCanon();
        }
    }

    #endregion

    #region Level boosts

    public void AwardPeekUp()
    {
        isPeeking = true;
    }

    /// <summary>
    /// Nothing in this class clears the flag, so a bonus waiting bubble can be awarded at most once
    /// for each GameplayController.
    /// </summary>
    public bool CanAwardBonusWaitingBubble()
    {
        return !hasBonusWaitingBubble;
    }

    public void ActivateBonusWaitingBubbleBoost()
    {
        hasBonusWaitingBubble = true;
    }

    public bool HasDoubleScore()
    {
        return hasDoubleScore;
    }

    public void ActivateDoubleScoreBoost()
    {
        hasDoubleScore = true;
    }

    public bool HasSplash()
    {
        return hasSplash;
    }

    public void ActivateSplashBoost()
    {
        hasSplash = true;
    }

    public bool HasPlusBalls()
    {
        return hasPlusBalls;
    }

    /// <summary>
    /// Adds the boost's balls; the effect reports its end through SetCompletePlusBubbleEffect.
    /// </summary>
    public void ActivatePlusBallsBoost()
    {
        hasPlusBalls = true;
        // The balls are added at once, before the effect plays, so the count is right even while
        // the effect is still running.
        AddMoreBall(AppConfig.PLUS_BALLS_BOOST_BALLS);
        if (plusBallsEffect != null)
        {
            plusBubbleEffectComplete = false;
            plusBallsEffect.ShowEffect();
        }
        else
        {
            // With no effect set, the boost counts as complete straight away, so
            // IsPlusBubblePowerComplete does not keep returning false.
            SetCompletePlusBubbleEffect(true);
        }
    }

    public bool IsPlusBubblePowerComplete()
    {
        return plusBubbleEffectComplete;
    }

    public void SetCompletePlusBubbleEffect(bool complete)
    {
        plusBubbleEffectComplete = complete;
    }

    /// <summary>
    /// With level-up in use, the balls never fall below the count held when it was offered.
    /// </summary>
    public void RefreshLevelUpMinBalls()
    {
        // Takes the ball count held at the moment of the call.
        levelUpMinBalls = remainBubbleShoot;
    }

    #endregion
}
