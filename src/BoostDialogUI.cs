/*
 * Buys and applies boosts. BoostButtonPressed is the entry point: it checks the boost kind against
 * whether a game is running and toggles a pre-level boost that was already bought. For a gameplay
 * boost it either spends one from stock and flies its icon to the loaded bubble, or opens the
 * purchase panel through Show. BuyBoostPressed completes a purchase from that panel and, when the
 * boost can be used right away, spends it at once. AwardBoost applies pre-level boosts to the
 * controller, while ChangeToBoostBubble applies gameplay boosts once the icon arrives. Show turns
 * game touch off, and ClosePressed turns it back on after the panel's close animation.
 */
using rowIds = Google2u.Localization.rowIds;
using Welrinor;
using UnityEngine;
using UnityEngine.UI;

public class BoostDialogUI : WelrinorSingletonSafe<BoostDialogUI>
{
	public PlaneTweener content;

	public WelrinorText titleText;

	public WelrinorText descriptionText;

	private BuyBoostItemUI[] buyBoostItems;

	public WelrinorAudioSource myAudio;

	/// <summary>
	/// The boost currently shown or bought; set by BoostButtonPressed and read by Show and
	/// BuyBoostPressed.
	/// </summary>
	private BoostType myBoost;

	public Image icon;

	public GameObject imgPrefab;

	public TweenMe coins;

	public GameObject boostPower_Arrow;

	public GameObject boostPower_DoubleScore;

	public GameObject boostPower_ThreeBubble;

	[SerializeField]
	private GameObject boostPower_Splash;

	[SerializeField]
	private GameObject boostPower_PlusBalls;

	/// <summary>
	/// Where the flying icon starts; set on each press and may be null.
	/// </summary>
	private Transform spawnPos;

	/// <summary>
	/// Scales every displayed boost cost; read from AppConfig in Awake.
	/// </summary>
	private float configAdjustFactor = 1f;

	/// <summary>
	/// Null when no GameplayController scene singleton exists; callers below either check it or
	/// rely on IsGameActive having passed.
	/// </summary>
	private GameplayController controller
	{
		get
		{
			if (WelrinorSingletonScene<GameplayController>.HasInstance)
			{
				return WelrinorSingletonScene<GameplayController>.Instance;
			}
			return null;
		}
	}

	private ArrowController arrowController
	{
		get
		{
			if (WelrinorSingletonScene<GameplayController>.HasInstance)
			{
				return WelrinorSingletonScene<GameplayController>.Instance._shootArrow;
			}
			return null;
		}
	}

	private void Awake()
	{
		base.Awake();
		// The true argument also collects items on inactive children, so hidden buy options
		// receive prices too.
		buyBoostItems = GetComponentsInChildren<BuyBoostItemUI>(true);
		content.gameObject.SetActive(false);
		coins.gameObject.SetActive(false);
		configAdjustFactor = AppConfig.ConfigAdjustFactor;
	}

	private int GetCost(BoostType myBoost)
	{
		// The cast truncates toward zero: a factor of 1.5 on an original cost of 99 gives 148.5,
		// returned as 148.
		return (int)(configAdjustFactor * WelrinorSingleton<BoostManager>.Instance.GetOrigCost(myBoost));
	}

	private void Show()
	{
		if (myBoost.IsSpecific())
		{
			titleText.Set(myBoost.GetName());
			descriptionText.Set(myBoost.GetDescription());
		}
		else
		{
			// A non-specific boost closes the panel instead of filling it.
			ClosePressed();
			return;
		}
		icon.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.GetBoostIconSprite(myBoost);
		BuyBoostItemUI[] array = buyBoostItems;
		foreach (BuyBoostItemUI buyBoostItemUI in array)
		{
			// Every buy option gets the same icon and the same unit cost from GetCost.
			buyBoostItemUI.Set(WelrinorSingletonSafe<SpriteLoader>.Instance.GetBoostIconSprite(myBoost), GetCost(myBoost));
		}
		content.Show();
		coins.gameObject.SetActive(true);
		if (controller != null)
		{
			controller.IsGameTouchActive = false;
		}
	}

	public void BoostButtonPressed(BoostType boost, Transform spawnPos = null)
	{
		if (buyBoostItems == null)
		{
			// Entry points can run before Unity has called Awake, for example while the object is
			// still inactive; a null item list triggers Awake by hand so the list and cost factor
			// exist.
			Awake();
		}
		myBoost = boost;
		this.spawnPos = spawnPos;
		// The two error branches reject a boost that doesn't fit the game state: pre-level boosts
		// during a game, gameplay boosts outside one.
		if (IsGameActive() && boost.IsPreLevelBoost())
		{
			WelrinorLog.Error("Game is active and buying pre level boost");
		}
		else if (!IsGameActive() && boost.IsGameplayBoost())
		{
			WelrinorLog.Error("Game is not active and buying game level boost");
		}
		else if (boost.IsPreLevelBoost() && WelrinorSingleton<BoostManager>.Instance.boostPurchased[boost] > 0)
		{
			WelrinorLog.Info("Toggle pre level boost :" + myBoost);
			WelrinorSingleton<BoostManager>.Instance.TogglePreLevelBoost(myBoost, true);
		}
		else if (boost.IsGameplayBoost())
		{
			// The blocking check comes before SpendBoost, so stock isn't spent on a boost that
			// can't be used now; if SpendBoost returns false, the purchase panel opens.
			if (!CanAwardBoost(myBoost))
			{
				WelrinorSingletonSafe<WelrinorToast>.Instance.Show(GetBlockingReason(myBoost), 2.5f);
			}
			else if (WelrinorSingleton<BoostManager>.Instance.SpendBoost(myBoost, "Unknown"))
			{
				WelrinorLog.Info("Awarding boost: " + myBoost);
				SpawingBubble(myBoost);
			}
			else
			{
				Show();
			}
		}
		else
		{
			Show();
		}
	}

	public void ClosePressed()
	{
		// The coins close at once; touch is restored and the content hidden only when the close
		// animation calls back.
		coins.CloseDisable();
		if (buyBoostItems == null)
		{
			Awake();
		}
		content.Close(delegate
		{
			if (controller != null)
			{
				controller.IsGameTouchActive = true;
			}
			content.gameObject.SetActive(false);
		});
	}

	public void BuyBoostPressed(int count, int price)
	{
		if (buyBoostItems == null)
		{
			Awake();
		}
		if (WelrinorSingleton<BoostManager>.Instance.BuyBoost(myBoost, count, price))
		{
			// A purchase can succeed while the boost can't be used right now; in that case
			// SpendBoost isn't called and the panel just closes.
			if (CanAwardBoost(myBoost))
			{
				WelrinorSingleton<BoostManager>.Instance.SpendBoost(myBoost, "Unknown");
				SpawingBubble(myBoost);
			}
			ClosePressed();
		}
		else
		{
			// When BuyBoost returns false, the diamond shop popup opens, tagged with the boost
			// name.
			WelrinorSingletonSafe<PopupCanvas>.Instance.Show(PopupCanvas.PopupType.DIAMOND_SHOP, "Boost." + myBoost, WelrinorPivot.None, -1);
		}
	}

	private string GetBlockingReason(BoostType boost)
	{
		switch (boost)
		{
		case BoostType.Magic:
			return TextStrings.Get(rowIds.ID_BOOST_MAGIC_WASTE);
		case BoostType.Bomb:
			return TextStrings.Get(rowIds.ID_BOOST_BOMB_WASTE);
		case BoostType.Arrow:
			return TextStrings.Get(rowIds.ID_BOOST_ARROW_WASTE);
		case BoostType.PeekUp:
			return TextStrings.Get(rowIds.ID_BOOST_PEEK_WASTE);
		case BoostType.Fireball:
			return TextStrings.Get(rowIds.ID_FIREBALL_WASTE);
		case BoostType.Snake:
			return TextStrings.Get(rowIds.ID_SNAKE_WASTE);
		case BoostType.PlusBalls:
			return TextStrings.Get(rowIds.ID_PLUS_BALLS_WASTE);
		case BoostType.ThreeBubbles:
			return TextStrings.Get(rowIds.ID_BOOST_THREE_BALL_WASTE);
		case BoostType.DoubleScore:
			return TextStrings.Get(rowIds.ID_BOOST_DOUBLE_SCORE_WASTE);
		case BoostType.Splash:
			return TextStrings.Get(rowIds.ID_SPLASH_WASTE);
		default:
			// Any other type gets an empty string.
			return string.Empty;
		}
	}

	private bool CanAwardBoost(BoostType boost)
	{
		// A true result from IsGameActive guarantees controller is non-null before the switch
		// dereferences it.
		if (!IsGameActive())
		{
			return false;
		}
		switch (boost)
		{
		case BoostType.Magic:
			return !controller.HasLoadedBoostBall(GameplayController.BoostBubbleType.Magic);
		case BoostType.Bomb:
			return !controller.HasLoadedBoostBall(GameplayController.BoostBubbleType.Bomb);
		case BoostType.Fireball:
			return !controller.HasLoadedBoostBall(GameplayController.BoostBubbleType.Fireball);
		case BoostType.Snake:
			return !controller.HasLoadedBoostBall(GameplayController.BoostBubbleType.Snake);
		case BoostType.Arrow:
			return arrowController.CanIncreaseLength();
		case BoostType.PeekUp:
			return !controller.isPeeking;
		case BoostType.ThreeBubbles:
			return controller.CanAwardBonusWaitingBubble();
		case BoostType.DoubleScore:
			return !controller.HasDoubleScore();
		case BoostType.PlusBalls:
			return !controller.HasPlusBalls();
		case BoostType.Splash:
			return !controller.HasSplash();
		// Types not listed here can always be awarded once a game is active.
		default:
			return true;
		}
	}

	public void SpawnPreLevelBoost(BoostType boost)
	{
		GameObject gameObject = null;
		switch (boost)
		{
		case BoostType.Arrow:
			gameObject = Object.Instantiate(boostPower_Arrow);
			break;
		case BoostType.ThreeBubbles:
			gameObject = Object.Instantiate(boostPower_ThreeBubble);
			break;
		case BoostType.DoubleScore:
			gameObject = Object.Instantiate(boostPower_DoubleScore);
			break;
		case BoostType.PlusBalls:
			gameObject = Object.Instantiate(boostPower_PlusBalls);
			break;
		case BoostType.Splash:
			gameObject = Object.Instantiate(boostPower_Splash);
			break;
		default:
			WelrinorLog.Error("Awarding unknown boost: " + boost);
			break;
		}
		// The spawned effect destroys itself after 1.5 s; an unknown type logs an error and spawns
		// nothing.
		if (gameObject != null)
		{
			Object.Destroy(gameObject, 1.5f);
		}
	}

	public void AwardBoost(BoostType boost, bool showToast = false)
	{
		switch (boost)
		{
		case BoostType.Arrow:
			SpawnPreLevelBoost(boost);
			WelrinorSingleton<LevelPlayMonitor>.Instance.BoostUsed(LevelPlayMonitor.BoostTypes.magic);
			arrowController.IncreaseArrowLength();
			if (showToast)
			{
				WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.Get(rowIds.ID_ARROW_INCREASED), 4f);
			}
			break;
		case BoostType.ThreeBubbles:
			SpawnPreLevelBoost(boost);
			WelrinorSingleton<LevelPlayMonitor>.Instance.BoostUsed(LevelPlayMonitor.BoostTypes.fireBall);
			controller.ActivateBonusWaitingBubbleBoost();
			if (showToast)
			{
				WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.Get(rowIds.ID_THREE_BUBBLE_AWARDED), 4f);
			}
			break;
		case BoostType.DoubleScore:
			SpawnPreLevelBoost(boost);
			controller.ActivateDoubleScoreBoost();
			if (showToast)
			{
				WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.Get(rowIds.ID_DOUBLE_SCORE_DETAILS), 4f);
			}
			break;
		case BoostType.PlusBalls:
			SpawnPreLevelBoost(boost);
			controller.ActivatePlusBallsBoost();
			if (showToast)
			{
				// The plus-balls message is formatted with the fixed argument 5.
				WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.GetFmt(rowIds.ID_PLUS_BALLS_AWARDED, 5), 4f);
			}
			break;
		case BoostType.Splash:
			SpawnPreLevelBoost(boost);
			controller.ActivateSplashBoost();
			if (showToast)
			{
				WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.Get(rowIds.ID_SPLASH), 4f);
			}
			break;
		default:
			WelrinorLog.Error("Awarding unknown boost: " + boost);
			break;
		}
		// The sound and the quest-manager notification run for every type, including the logged
		// default case.
		if (myAudio != null)
		{
			myAudio.Play(WelrinorSingletonSafe<BaseManager>.Instance.sfxBoosts.prelevelActivation, 1f, false);
		}
		WelrinorSingleton<WelrinorQuestManager>.Instance.BoostUsed(boost);
	}

	private bool IsGameActive()
	{
		// A game counts as active only with a controller that has started, finished loading, not
		// ended, and has a bubble loaded.
		return controller != null && controller.gameStarted && controller.allLoadingDone && !controller.gameEnded && controller.HasLoadedBubble();
	}

	private void SpawingBubble(BoostType boost)
	{
		if (Constants.Levels.IsGame())
		{
			// Inside a game level the boost bubble is requested before the icon flies, and
			// BoostBubbleLoaded runs on arrival before the conversion.
			WelrinorSingletonScene<GameplayController>.Instance.LoadBoostBubble(boost, 1.1f);
			SpawnMoveToBubble(WelrinorSingletonSafe<SpriteLoader>.Instance.GetBoostIconSprite(boost), delegate
			{
				WelrinorSingletonScene<GameplayController>.Instance.BoostBubbleLoaded();
				ChangeToBoostBubble(boost);
			});
		}
		else
		{
			SpawnMoveToBubble(WelrinorSingletonSafe<SpriteLoader>.Instance.GetBoostIconSprite(boost), delegate
			{
				ChangeToBoostBubble(boost);
			});
		}
	}

	public void ChangeToBoostBubble(BoostType boost)
	{
		// PeekUp is awarded directly instead of converting the loaded bubble; each other known
		// type converts the bubble to the matching kind.
		switch (boost)
		{
		case BoostType.Magic:
			WelrinorSingleton<LevelPlayMonitor>.Instance.BoostUsed(LevelPlayMonitor.BoostTypes.magic);
			controller.ConvertToBoostBubble(GameplayController.BoostBubbleType.Magic);
			break;
		case BoostType.Bomb:
			WelrinorSingleton<LevelPlayMonitor>.Instance.BoostUsed(LevelPlayMonitor.BoostTypes.bomb);
			controller.ConvertToBoostBubble(GameplayController.BoostBubbleType.Bomb);
			break;
		case BoostType.PeekUp:
			WelrinorSingleton<LevelPlayMonitor>.Instance.BoostUsed(LevelPlayMonitor.BoostTypes.Peek);
			controller.AwardPeekUp();
			break;
		case BoostType.Fireball:
			WelrinorSingleton<LevelPlayMonitor>.Instance.BoostUsed(LevelPlayMonitor.BoostTypes.fireBall);
			controller.ConvertToBoostBubble(GameplayController.BoostBubbleType.Fireball);
			break;
		case BoostType.Snake:
			WelrinorSingleton<LevelPlayMonitor>.Instance.BoostUsed(LevelPlayMonitor.BoostTypes.fireBall);
			controller.ConvertToBoostBubble(GameplayController.BoostBubbleType.Snake);
			break;
		default:
			WelrinorLog.Error("Awarding unknown boost: " + boost);
			break;
		}
		if (myAudio != null)
		{
			myAudio.Play(WelrinorSingletonSafe<BaseManager>.Instance.sfxBoosts.boostActivate, 1f, false);
		}
		WelrinorSingleton<WelrinorQuestManager>.Instance.BoostUsed(boost);
	}

	private void SpawnMoveToBubble(Sprite icon, System.Action onComplete)
	{
		GameObject temp = Object.Instantiate(imgPrefab);
		temp.transform.SetParent(base.transform, false);
		temp.GetComponent<Image>().sprite = icon;
		if (spawnPos != null)
		{
			temp.transform.position = spawnPos.position;
		}
		temp.SetActive(true);
		// Both callers reach this only after IsGameActive has passed, so controller is set here.
		// The icon starts at spawnPos when one is given, otherwise where the prefab places it, and
		// the flight takes 0.5 s.
		LeanTween.move(temp, controller.GetLoadedBubblePos(), 0.5f).setEase(LeanTweenType.easeInOutExpo).setOnComplete((System.Action)delegate
		{
			// The callback runs before gamePaused is cleared and before the flying icon is
			// destroyed.
			onComplete();
			WelrinorSingletonScene<GameplayController>.Instance.gamePaused = false;
			Object.Destroy(temp);
		});
	}
}
