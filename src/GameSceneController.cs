/*
 * Controls the in-level UI: pause state, the pause, continue, win and lose menus, and HUD panel
 * visibility. It also handles leaving the level through a quit confirmation that can cost a life.
 * Panel visibility is tracked in two flags so that tweened Show and Close calls fire only when the
 * state actually changes. Leaving the level always goes through GoToHomeScene, which resets the
 * level-select flags and booster selection before the home scene loads. Booster positions are
 * looked up by a fixed index in the booster bar.
 */
using UnityEngine;
using Welrinor;
using Google2u;
using System;
using TMPro;
using UnityEngine.UI;
using Facebook.MiniJSON;
using Fabric.Answers;

public class GameSceneController : WelrinorSingletonScene<GameSceneController>
{

    public GameObject PauseMenu;
    public GameObject WinMenu;
    public GameObject ContinueMenu;
    public GameObject LoseMenu;
    public Button settingButton;
	public Sprite exitDialogSprite;

    [SerializeField]
    GameObject scoreObj;
    [SerializeField]
    GameObject birdCountObj;
    [SerializeField]
    CanvasGroup boostCanvasGroup;

    [SerializeField]
    Canvas hudCanvas;
    [SerializeField]
    Canvas levelUpButton;

    [SerializeField]
    TweenMe topPanel, bottomPanel;
    [SerializeField]
    UnityEngine.UI.GridLayoutGroup boosterBar;
    
    /// <summary>
    /// These mirror whether each tweened panel is currently shown. They are updated by
    /// ShowPanel and the non-tween paths, and ShowPanel uses them to skip redundant Show and Close
    /// calls.
    /// </summary>
    private bool isBottomPanelActive, isTopPanelActive;

    private void OnEnable()
    {
        ContinueMenu.GetComponent<ContinueUI>().LevelStarted();
    }

    /// <summary>
    /// Write-only property that also switches the boost buttons, so the settings button and boosts
    /// are locked together.
    /// </summary>
    public bool EnableBottomPanel
    {
        set
        {
            this.settingButton.interactable = value;
            EnableBoostButtons = value;
        }
    }
    public bool EnableBoostButtons
    {
        set
        {
            if (boostCanvasGroup != null)
            {
                boostCanvasGroup.interactable = value;
            } 
        }
    }

    /// <summary>
    /// Pausing disables the settings button, and unpausing re-enables it.
    /// </summary>
    public void PauseGame(bool isGamePased)
    {
        if (!isGamePased)
        {
            GameplayController.Instance.gamePaused = false;
            this.settingButton.interactable = true;
        }
        else
        {
            GameplayController.Instance.gamePaused = true;
            this.settingButton.interactable = false;
        }
    }
    
    public void RestartLevelForBabyWitch()
    {
        // Reloads the game scene without spending a life or clearing the level-select flags.
        WelrinorSceneManager.LoadSceneAsync((int)WelrinorSceneEnum.GameScene);
    }
    /// <summary>
    /// Restart the Game.
    /// </summary>
    public void QuitAndRestartGameUsingLife()
    {
        this.ShowQuitDialog(this.RestartGameUsingLife);
    }

    public void QuitAndGoHome()
    {
		this.ShowQuitDialog(this.GoToHomeScene);
    }

    /// <summary>
    /// With at least one life, it spends one, clears the level-up and second-witch flags and
    /// reloads the level. With no lives, it opens the life shop and stays in the level.
    /// </summary>
    public void RestartGameUsingLife()
    {
        //check if user has life to spent in use
		if(ItemManager.Lifes > 0)
		{
			WelrinorSingleton<ItemManager>.Instance.SpendLife(1);
			LevelSelectController.UsingLevelUp = false;
			LevelSelectController.IsSecondWitchAttack = false;
            WelrinorSceneManager.LoadSceneAsync((int)WelrinorSceneEnum.GameScene);
		}else
		{
            WelrinorSingletonSafe<PopupCanvas>.Instance.Show(PopupCanvas.PopupType.LIFE_SHOP);
		}
    }
	
	public void CloseWinMenu()
	{
		this.GoToHomeScene();	
	}
	
    /// <summary>
    /// The play dialog for the next level is requested before the home scene loads, and the home
    /// transition happens either way.
    /// </summary>
    public void NextLevel()
    {
        if (GameplayController.HasInstance && GameplayController.Instance.canPlayNextLevel)
        {
            LevelSelectController.ShowPlayDialog(GlobalData.GetCurrentLevel() + 1);
        }

        this.GoToHomeScene();
    }

	public void GoToHomeScene()
	{
		BranchPairSetup.ResetAllValue();
		BoostManager.Instance.ClearSelectedBooster();
		WelrinorSingletonSafe<WelrinorLoading>.Instance.ShowLevelLoadingEffect((int)WelrinorSceneEnum.HomeScene);
	}

    void OnDestroy()
    {
        // Runs the singleton's own teardown first, then stops the iOS recorder only if one exists.
        base.OnDestroy();

		if (WelrinorSingleton<WelrinorIosRecorder>.HasInstance) 
		{
			WelrinorSingleton<WelrinorIosRecorder>.Instance.StopRec ();
		}
    }

    void ShowQuitDialog(Action onQuit)
    {
        // Players with infinite lives skip the confirmation and leave immediately.
        if (ItemManager.Instance.HasInfiniteLife)
        {
            onQuit();
            return;
        }

        string confirmQuitText = TextStrings.Get(Localization.rowIds.ID_YES);
        WelrinorSingletonSafe<WelrinorDialog>.Instance
                                   .ShowExitDialog(TextStrings.Get(Localization.rowIds.ID_LEVEL_QUIT_DESC)
                                                 , TextStrings.Get(Localization.rowIds.ID_LEVEL_QUIT_TITLE)
                                                 , confirmQuitText
                                                 , TextStrings.Get(Localization.rowIds.ID_NO)
                                                 , false
                                                 , exitDialogSprite
                                                 , TweenMe.ShowEffect.Scale0to1
		                                         , Welrinor.WelrinorPivot.None)
                                   .Closed += (buttonText) =>
				        			  		           {
                    						               // The result is matched on the button's label text,
                    						               // so the callback runs only when the pressed button
                    						               // shows the localized "yes" text.
                    						               if (buttonText == confirmQuitText)
                        						               onQuit();
                					  			           };
    }

    public void EnableScoreBoard(bool enable)
    {
        scoreObj.SetActive(enable);
        birdCountObj.SetActive(enable);
    }

    public void SetHudCanvasLayer(string sortingLayerName = "Default", int sortingOrder = 25)
    {
        hudCanvas.sortingLayerName = sortingLayerName;
        hudCanvas.sortingOrder = sortingOrder;
        levelUpButton.sortingLayerName = sortingLayerName;
        // Keeps the level-up button above the HUD. With the default order 25 it gets 27, and with
        // any other order n it gets n + 1.
        levelUpButton.sortingOrder = sortingOrder + (sortingOrder == 25 ? 2 : 1);
    }

    public void ShowBottomPanel(bool show, bool tween)
    {
        if (tween)
        {
            ShowPanel(show, ref bottomPanel, ref isBottomPanelActive);
        }
        else
        {
            // The non-tween path toggles the GameObject directly and keeps the tracked flag in
            // step.
            bottomPanel.gameObject.SetActive(show);
            isBottomPanelActive = show;
        }
    }

    public void ShowTopPanel(bool show, bool tween)
    {
        if (tween)
        {
            ShowPanel(show, ref topPanel, ref isTopPanelActive);
        }
        else
        {
            topPanel.gameObject.SetActive(show);
            isTopPanelActive = show;
        }
    }

    public void ShowContinueMenu(bool show)
    {
        ContinueMenu.SetActive(show);
        // While the continue menu is shown, only the top panel stays visible, and hiding the menu
        // restores the bottom panel and score.
        ManageHud(!show, true, !show);
    }

    public void ShowLoseMenu(bool show)
    {
        LoseMenu.SetActive(show);
        // The HUD layout is the same whatever value show has: bottom panel and score hidden, top
        // panel visible.
        ManageHud(false, true, false);
    }

    public void ShowWinMenu(bool show)
    {
        WinMenu.SetActive(show);
        // The win screen hides both panels but keeps the score and bird count visible.
        ManageHud(false, false, true);
    }

    public void ManageHud(bool showBottomPanel, bool showTopPanel, bool showScoreElements)
    {
        ShowPanel(showBottomPanel, ref bottomPanel, ref isBottomPanelActive);
        ShowPanel(showTopPanel, ref topPanel, ref isTopPanelActive);
        scoreObj.SetActive(showScoreElements);
        birdCountObj.SetActive(showScoreElements);
    }

    /// <summary>
    /// The ref parameters let one helper update whichever panel and flag pair it is given.
    /// </summary>
    private void ShowPanel(bool show, ref TweenMe panel, ref bool isActive)
    {
        if (show)
        {
            if (!isActive)
            {
                isActive = true;
                panel.Show();
            }
        }
        else
        {
            if (isActive)
            {
                isActive = false;
                panel.Close();
            }
        }
    }

    public Vector2 UnlockedBoosterPosition(BoostType boostType, Transform darkBGParent)
    {
        int toggledBoosterIndex = GetBoostButtonRectTransform(boostType);
        // Disables the grid layout so the bar stops rearranging its children, and the returned
        // world x,y stays where the button currently sits.
        boosterBar.enabled = false;
        Transform transformBooster = boosterBar.transform.GetChild(toggledBoosterIndex).transform;
        Vector2 vectBooster = new Vector2(transformBooster.position.x, transformBooster.position.y);

        return vectBooster;
    }

    public int GetBoostButtonRectTransform(BoostType boostType)
    {
        // Bomb maps to 0, Magic to 1, Fireball to 2, and any other type to slot 3.
        int BoostIndexButton = boostType == BoostType.Bomb ? 0:
                                boostType == BoostType.Magic ? 1:
                                boostType == BoostType.Fireball ? 2:
                                3;

        return BoostIndexButton;
    }
}
