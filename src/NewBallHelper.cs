/*
 * Shows the help that opens a level. On levels 1, 2 and 4, and on levels that unlock a boost, it
 * spawns a tutorial prefab and animates it. Otherwise it fills the content panel with a newly
 * unlocked ball, and if none matches, it destroys itself. ShowLevelHelp stores a callback that
 * OnDestroy runs, then Check picks the case. Most cases pause gameplay through gamePaused. Closing
 * goes through CloseTutorial, Close or a level-4 swap tap, all of which end in UnPauseGame, which
 * restores time and destroys this object.
 */
using System;
using rowIds = Google2u.Localization.rowIds;
using Welrinor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pairs a level with the bubble type that Check introduces there when it finds a matching entry in
/// UnlockManager.newBalls.
/// </summary>
[Serializable]
public class NewBall
{
    public int Level;
    public BubbleType bubbleType;
    public NewBall() { }
    public NewBall( int level,  BubbleType bubble)
    {
        Level = level;
        bubbleType = bubble;
    }
}

public class NewBallHelper : MonoBehaviour
{
    /// <summary>
    /// These names must match the parameters of the animators in the tutorial prefabs.
    /// </summary>
    private const string AnimPlayBool = "Play_Tutorial";
    private const string AnimTutorialIndex = "Tutorial_Index";
    /// <summary>
    /// This is the default close duration handed to ButtonEventBinder; the tutorials for Magic,
    /// Bomb, Peek, Fireball and Snake pass 0 instead.
    /// </summary>
    private const float MIN_TUTORIAL_TIME = 2.5f;

    private Animator animController;

    public PlaneTweener content;
    public Image icon;
    public WelrinorText title;
    public WelrinorText description;
    public GameObject tutorialParent;

    public NewBall[] newBalls;

    /// <summary>
    /// OnDestroy runs this callback, except on the Splash path, which runs it early and clears it
    /// so that it cannot fire a second time.
    /// </summary>
    private System.Action callbackOnDestroy;

    /// <summary>
    /// Returns the localized help text for one bubble type. Any type without a case logs an error
    /// and returns an empty string. GetBubbleName covers the same eight types.
    /// </summary>
    public static string GetBubbleHelp(BubbleType bubbleType)
    {
        switch(bubbleType)
        {
            case BubbleType.THUNDERBALL:
                return TextStrings.Get(rowIds.ID_THUNDER_BALL);

            case BubbleType.BLACK_STONE:
                return TextStrings.Get(rowIds.ID_BLACK_STONE);

            case BubbleType.FROST_BUBBLE:
                return TextStrings.Get(rowIds.ID_FROST_BUBBLE);

            case BubbleType.STAR_BUBBLE:
                return TextStrings.Get(rowIds.ID_STAR_BUBBLE);

            case BubbleType.SKELETON_BUBBLE:
                return TextStrings.Get(rowIds.ID_SKELETON_BUBBLE);
            case BubbleType.STONE_BUBBLE:
                 return TextStrings.Get(rowIds.ID_STONE_BUBBLE);

            case BubbleType.MUSHROOM:
                return TextStrings.Get(rowIds.ID_MUSHROOM);
            case BubbleType.SMILEY_BUBBLE:
                return TextStrings.Get(rowIds.ID_SMILEY_BUBBLE);
            
        }

        WelrinorLog.Error("Unknown bubble type: " + bubbleType);
        return string.Empty;
    }

    public static string GetBubbleName(BubbleType bubbleType)
    {
        switch(bubbleType)
        {
            case BubbleType.THUNDERBALL:
                return TextStrings.Get(rowIds.ID_THUNDER_BUBBLE_NAME);

            case BubbleType.BLACK_STONE:
                return TextStrings.Get(rowIds.ID_BLACK_STONE_NAME);

            case BubbleType.FROST_BUBBLE:
                return TextStrings.Get(rowIds.ID_FROST_BUBBLE_NAME);

            case BubbleType.STAR_BUBBLE:
                return TextStrings.Get(rowIds.ID_STAR_BUBBLE_NAME);

            case BubbleType.SKELETON_BUBBLE:
                return TextStrings.Get(rowIds.ID_SKELETON_BUBBLE_NAME);
            case BubbleType.STONE_BUBBLE:
                return TextStrings.Get(rowIds.ID_STONE_BUBBLE_NAME);

            case BubbleType.MUSHROOM:
                return TextStrings.Get(rowIds.ID_MUSHROOM_NAME);
                
            case BubbleType.SMILEY_BUBBLE:
                return TextStrings.Get(rowIds.ID_SMILEY_BUBBLE_NAME);
        }

        WelrinorLog.Error("Unknown bubble type: " + bubbleType);
        return string.Empty;
    }

    GameplayController gamePlayController
    {
        // The controller is looked up again on every access instead of being cached.
        get { return WelrinorSingletonScene<GameplayController>.Instance; }
    }

    void Awake()
    {
        // Both panels stay hidden until Check decides which one to show.
        content.gameObject.SetActive(false);

        tutorialParent.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        // Because destruction runs the stored callback, every path that destroys this helper also
        // notifies the caller of ShowLevelHelp.
        if (callbackOnDestroy != null)
        {
            callbackOnDestroy();
        }
    }

    public void ShowLevelHelp(Action callback = null)
    {
        // A second call replaces any earlier callback, which then never runs.
        callbackOnDestroy = callback;

        Check();
    }

    public void ShowLevelHelp_Stage(int stage)
    {
        // The first Animator found under tutorialParent is cached. If none exists yet, the field
        // stays null and the lookup is retried on the next call, so calls made before a tutorial
        // spawns do nothing.
        if (animController == null && tutorialParent != null)
        {
            animController = tutorialParent.GetComponentInChildren<Animator>();
        }

        if (animController != null)
        {
            animController.SetInteger("Tutorial_Stage", stage);
        }
    }

    private GameObject SpawnTutorial(string toSpawn, float tutorialDuration)
    {
        // The prefab is loaded by its Resources path and parented with worldPositionStays false,
        // so it keeps its local layout under tutorialParent.
        var spawnedObj = Instantiate(WelrinorSingleton<ResourceLoader>.Instance.GetObj(toSpawn));
        spawnedObj.transform.SetParent(tutorialParent.transform, false);

        tutorialParent.SetActive(true);

        //Update the spawn position close to the booster position
        BoostType boosterType = default(BoostType);

        if (toSpawn == PrefabNames.BOMB)
        {
            boosterType = BoostType.Bomb;
        }
        else if (toSpawn == PrefabNames.MAGIC)
        {
            boosterType = BoostType.Magic;
        }
        else if(toSpawn == PrefabNames.FIREBALL)
        {
            boosterType = BoostType.Fireball;
        }
        else if (toSpawn == PrefabNames.SNAKE)
        {
            boosterType = BoostType.Snake;
        }

        if (boosterType != default(BoostType))
        {
            Vector2 position = WelrinorSingletonScene<GameSceneController>.Instance.UnlockedBoosterPosition(boosterType, spawnedObj.transform);
            spawnedObj.transform.GetChild(0).transform.position = new Vector3(position.x, position.y, 0);
        }

        ButtonEventBinder eventBinder = spawnedObj.GetComponent<ButtonEventBinder>();
        
        // A ButtonEventBinder is optional; when present, it wires the prefab's close to
        // CloseTutorial, together with the duration.
        if (eventBinder != null)
            eventBinder.BindEvent(CloseTutorial, tutorialDuration);

        return spawnedObj;
    }

    private void PlayTutorialAnimation(string preafabName, int animTutorialIndex, bool play, float tutorialDuration = MIN_TUTORIAL_TIME)
    {  
        //Spawn the tutorial object and get the animator
        var spawnedObj = this.SpawnTutorial(preafabName, tutorialDuration);
        var animController = spawnedObj.GetComponent<Animator>();
        
        PlayTutorialAnimation(animController, animTutorialIndex, play);
    }
    
    /// <summary>
    /// The animator's object must also carry a PlaneTweener. The animation parameters are set only
    /// after the tweener's show finishes, and the null check covers an animator destroyed during
    /// that time.
    /// </summary>
    private void PlayTutorialAnimation(Animator animController, int animTutorialIndex, bool play)
    {
        PlaneTweener tweener = animController.GetComponent<PlaneTweener>();
        animController.gameObject.SetActive(true);
        tweener.Show(() =>
        {
            if (animController != null)
            {
                animController.SetInteger(AnimTutorialIndex, animTutorialIndex);
                animController.SetBool(AnimPlayBool, play);
                //Enable the components and start animation
                animController.enabled = true;
            }
        });
    }
    
    public void ChangeBubbleColorforLevels()
    {
    }

    /// <summary>
    /// Choosing the case depends on the current level. Level 1 stops time and plays AIM at index 0,
    /// and level 2 stops time and plays BIRDS at index 1. Level 4 only sets gamePaused and parents
    /// SWAP under this helper rather than under tutorialParent; it is closed by the tap test in
    /// Update. Other levels ask UnlockManager which boost unlocks there, so a boost unlock on level
    /// 5 takes precedence over the REBOUND tutorial.
    /// </summary>
    public void Check()
    {   
        // Without a content panel, nothing is shown and the helper is not destroyed, so the stored
        // callback does not run yet.
        if( content == null )
        {
            return;
        }
        
        content.gameObject.SetActive( false );
        

        if (GlobalData.GetCurrentLevel() == 1)
        {
            PauseGame();

            PlayTutorialAnimation(PrefabNames.AIM, 0, true, MIN_TUTORIAL_TIME);
        } 
        else if (GlobalData.GetCurrentLevel() == 2)
        {

            PauseGame();
            
            PlayTutorialAnimation(PrefabNames.BIRDS, 1, true, MIN_TUTORIAL_TIME);

        }
        else if (GlobalData.GetCurrentLevel() == 4)
        {
            gamePlayController.gamePaused = true;
            var pause = Instantiate(WelrinorSingleton<ResourceLoader>.Instance.GetObj(PrefabNames.SWAP));
            pause.transform.SetParent(transform, false);

            var animController = pause.GetComponent<Animator>();

            PlayTutorialAnimation(animController, 5, true);

        }
        else
        {
            BoostType boostType = WelrinorSingleton<UnlockManager>.Instance.ToUnlockBoost(GlobalData.GetCurrentLevel(), true);
            if (boostType == BoostType.Magic)
            {
                gamePlayController.gamePaused = true;

                PlayTutorialAnimation(PrefabNames.MAGIC, 3, true, 0.0f);

            }
            else if (boostType == BoostType.Bomb)
            {
                gamePlayController.gamePaused = true;

                PlayTutorialAnimation(PrefabNames.BOMB, 2, true, 0.0f);
            }
            else if (boostType == BoostType.PeekUp)
            {
                gamePlayController.gamePaused = true;

                PlayTutorialAnimation(PrefabNames.PEEK, 4, true, 0.0f);
            }
            else if (boostType == BoostType.Fireball)
            {
                gamePlayController.gamePaused = true;

                PlayTutorialAnimation(PrefabNames.FIREBALL, 7, true, 0.0f);
            }
            else if (boostType == BoostType.Snake)
            {
                gamePlayController.gamePaused = true;

                PlayTutorialAnimation(PrefabNames.SNAKE, 8, true, 0.0f);
            }
            else if(boostType == BoostType.Splash)
            {
                // Splash leaves the game running and hands control back to the caller at once,
                // while its tutorial plays on top.
                gamePlayController.gamePaused = false;

                if (callbackOnDestroy != null)
                {
                    callbackOnDestroy();
                    callbackOnDestroy = null;
                }

                PlayTutorialAnimation(PrefabNames.SPLASH, 9, true, MIN_TUTORIAL_TIME);
            }
            else if (GlobalData.GetCurrentLevel() == 5)
            {
                gamePlayController.gamePaused = true;

                PlayTutorialAnimation(PrefabNames.REBOUND, 6, true, MIN_TUTORIAL_TIME);
            }  
            else
            {
                // The first entry whose Level equals the current level wins. If none matches, the
                // helper destroys itself, which runs the stored callback.
                foreach( NewBall newBall in WelrinorSingleton<UnlockManager>.Instance.newBalls )
                {
                    if(newBall.Level == GlobalData.GetCurrentLevel())
                    {
                        this.Set( newBall );
                        Show();
                        return;
                    }
                }

                Destroy( gameObject );
            }
        }
    }

    void PauseGame()
    {
        // Unlike the boost branches, which only set gamePaused, this also stops time through
        // TimeScalor.
        gamePlayController.gamePaused = true;
        WelrinorSingleton<global::Welrinor.TimeScalor>.Instance.StopTime();
    }

    public void UnPauseGame()
    {
        // The check guards callbacks that arrive after this object was destroyed. Destroy then
        // triggers OnDestroy and the stored callback.
        if (this != null)
        {
            gamePlayController.gamePaused = false;
            WelrinorSingleton<global::Welrinor.TimeScalor>.Instance.StartTime();
            WelrinorSingletonScene<GameplayController>.Instance.ResetArrow();
            Destroy(gameObject);
        }
    }

    void Set( NewBall newBall )
    {
        this.icon.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.GetBubbleSprite( newBall.bubbleType );

        // The description reads as the bubble name, a colon, then its help text; both use the
        // lookups above.
        this.description.Set( GetBubbleName(newBall.bubbleType) + ": " + GetBubbleHelp(newBall.bubbleType) );
      
        this.title.Set( TextStrings.Get(rowIds.ID_NEW_BALL) );
    }

    void Set( EnemyTheme dragon )
    {
        this.icon.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.GetDragonIcon( dragon );
      
        this.title.Set( TextStrings.Get(rowIds.ID_NEW_DRAGON) );

        // The dragon's name is appended directly after the help text, with no separator added
        // here.
        this.description.Set( TextStrings.Get(rowIds.ID_DRAGON_LEVEL_HELP) + dragon.GetName() );
    }

    void Show()
    {
        // The new-ball panel pauses gameplay and stops time, and it stays up until Close is
        // called.
        PauseGame();

        content.Show( null ); 
    }

    public void CloseTutorial()
    {
        // The first PlaneTweener under tutorialParent plays its close animation before unpausing.
        // Without one, the game unpauses immediately.
        PlaneTweener tweener = tutorialParent.GetComponentInChildren<PlaneTweener>();

        if(tweener != null)
            tweener.Close(() =>
                {
                    UnPauseGame();
                });
        else
            this.UnPauseGame();
    }

    public void Close()
    {
        if (this != null && content != null)
        {
            // The panel's close animation finishes before UnPauseGame restores time and destroys
            // the helper.
            content.Close(UnPauseGame);
        }
    }


    void Update()
    {
        // This runs on every left-button release on every level, but only level 4 acts on it.
        if( !Input.GetMouseButtonUp( 0 ) )
            return;

        if(GlobalData.GetCurrentLevel() == 4)
        {
            // The screen point is converted to world space, and the collider under it is passed to
            // CheckSwap; a true result ends the swap tutorial.
            Vector3 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            if (WelrinorSingletonScene<GameplayController>.Instance.CheckSwap(Physics2D.OverlapPoint(worldPoint)))
            {
                UnPauseGame();
            }
        }
    }

    /// <summary>
    /// These are Resources paths under Tutorials/, and SpawnTutorial compares against them to place
    /// the booster tutorials.
    /// </summary>
    public class PrefabNames
    {
        private const string PATH = "Tutorials/";

        #region Level Tutorial
        public const string AIM = PATH + "Tutorial-Aim";

        public const string BIRDS = PATH + "Tutorial-Rescue-Birds";

        public const string SWAP = PATH + "Tutorial-Swap";
        #endregion

        #region Boost Tutorial
        public const string MAGIC = PATH + "Tutorial-Powerup-Rainbow";

        public const string BOMB = PATH + "Tutorial-Powerup-Bomb";

        public const string PEEK = PATH + "Tutorial-Powerup-Peek";
        #endregion

        public const string FIREBALL = PATH + "Tutorial-Powerup-Fireball";

        public const string SNAKE = PATH + "Tutorial-Powerup-Snake";

        public const string REBOUND = PATH + "Tutorial-Rebound-Shot";

        public const string SPLASH = PATH + "Tutorial-Splash";
    }
}
