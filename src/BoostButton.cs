/*
 * Drives one boost button: lock state, stock counter, an infinite badge and a selected mark for an
 * activated pre-level boost. RefreshMe redraws all of it from UnlockManager and BoostManager. It
 * runs on enable and on every BoostManager.BoostChanged while the button is enabled. Clicking a
 * locked boost shows a toast at most once, and clicking an unlocked one hands the boost to
 * BoostDialogUI.
 */
using rowIds = Google2u.Localization.rowIds;
using Welrinor;
using UnityEngine;
using UnityEngine.UI;

public class BoostButton : WelrinorButtonInteractable
{
	public BoostType myBoost;

	public GameObject counterObj;

	public GameObject selectedObj;

	public WelrinorText counterText;

	[SerializeField]
	private GameObject unlockInfo;

	[SerializeField]
	private Material matLocked;

	[SerializeField]
	private Material matUnlocked;

	[SerializeField]
	private Image infiniteImg;

	[SerializeField]
	private Image greenBG;

	private Image myImg;

	/// <summary>
	/// Set on the first locked click and not reset here, so each button instance shows the locked
	/// toast at most once.
	/// </summary>
	private bool toastShown;

	public bool autoSetBoostSprite = true;

	private void Awake()
	{
		base.Awake();
		myImg = base.transform.GetComponent<Image>();
	}

	private void OnEnable()
	{
		base.OnEnable();
		// Removing first keeps the handler registered only once.
		BoostManager.BoostChanged -= RefreshMe;
		BoostManager.BoostChanged += RefreshMe;
		RefreshMe();
	}

	private void OnDisable()
	{
		base.OnDisable();
		BoostManager.BoostChanged -= RefreshMe;
	}

	protected override void OnClick()
	{
		base.OnClick();
		if (!WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(myBoost))
		{
			if (!toastShown && !WelrinorSingletonSafe<WelrinorToast>.Instance.IsVisible)
			{
				toastShown = true;
				WelrinorSingletonSafe<WelrinorToast>.Instance.ShowWelrinor(TextStrings.Get(rowIds.ID_PLAY_MORE), 1.5f);
			}
		}
		else if (WelrinorSingletonSafe<BoostDialogUI>.HasInstance)
		{
			if (myBoost.IsGameplayBoost())
			{
				// Gameplay boosts reach the dialog only while the controller can load a boost
				// bubble; otherwise the click does nothing.
				if (WelrinorSingletonScene<GameplayController>.Instance.CanLoadBoostBubble())
				{
					WelrinorSingletonSafe<BoostDialogUI>.Instance.BoostButtonPressed(myBoost, base.transform);
				}
			}
			else if (myBoost.IsPreLevelBoost())
			{
				WelrinorSingletonSafe<BoostDialogUI>.Instance.BoostButtonPressed(myBoost, base.transform);
				RefreshMe();
			}
		}
	}

	private void RefreshMe()
	{
		// Unity's overloaded equality reports a destroyed component as null, so a refresh on a
		// destroyed button stops here.
		if (this == null)
		{
			return;
		}
		bool isUnlocked = WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(myBoost);
		if (!isUnlocked)
		{
			myImg.enabled = false;
			base.transform.GetChild(0).gameObject.SetActive(true);
			base.transform.parent.GetComponent<Image>().material = matLocked;
			if (selectedObj != null)
			{
				selectedObj.SetActive(false);
			}
			if (greenBG != null)
			{
				greenBG.enabled = false;
			}
			if (counterText != null)
			{
				counterText.gameObject.SetActive(false);
			}
			if (infiniteImg != null)
			{
				infiniteImg.gameObject.SetActive(false);
			}
		}
		else if (autoSetBoostSprite)
		{
			myImg.enabled = true;
			base.transform.GetChild(0).gameObject.SetActive(false);
			base.transform.parent.GetComponent<Image>().material = matUnlocked;
		}
		if (unlockInfo != null)
		{
			unlockInfo.SetActive(!isUnlocked);
		}
		int boostCount = WelrinorSingleton<BoostManager>.Instance.GetBoostCount(myBoost);
		if (counterObj != null)
		{
			counterObj.SetActive(boostCount > 0 && isUnlocked);
		}
		if (counterText != null)
		{
			// A gameplay boost unlocked at exactly the current level shows the infinite image
			// instead of a number, and the counter object is forced on even with zero stock.
			if (infiniteImg != null && WelrinorSingleton<UnlockManager>.Instance.boostUnlockMap.ContainsKey(myBoost) && WelrinorSingleton<UnlockManager>.Instance.boostUnlockMap[myBoost] == GlobalData.GetCurrentLevel() && myBoost.IsGameplayBoost())
			{
				counterText.gameObject.SetActive(false);
				infiniteImg.gameObject.SetActive(true);
				if (counterObj != null)
				{
					counterObj.SetActive(true);
				}
			}
			else
			{
				counterText.Set(boostCount.getNumberString(true));
				counterText.gameObject.SetActive(isUnlocked);
			}
		}
		// This block runs last, so when selectedObj is assigned its counterObj setting overrides
		// the earlier ones: an activated pre-level boost hides the counter and shows the selection
		// and green background instead.
		if (selectedObj != null)
		{
			bool isActivated = myBoost.IsPreLevelBoost() && WelrinorSingleton<BoostManager>.Instance.IsPreLevelBoostActivated(myBoost);
			selectedObj.SetActive(isActivated && isUnlocked);
			if (counterObj != null)
			{
				counterObj.SetActive(!isActivated && isUnlocked);
			}
			if (greenBG != null)
			{
				greenBG.enabled = (isActivated && isUnlocked);
			}
		}
	}
}
