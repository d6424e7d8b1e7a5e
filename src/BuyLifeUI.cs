/*
 * The life shop popup. It listens to ItemManager.LifeChanged while enabled, so its layout follows
 * the life count. CheckLifeStatus chooses between the full-life layout and the refill layout and
 * stores the price. BuyLife charges that price and refills lives to the cap. WelrinorUpdate keeps
 * the time-to-full text current.
 */
using UnityEngine;
using Welrinor;
using UnityEngine.UI;
using Google2u;

public class BuyLifeUI : WelrinorUpdater 
{
	public WelrinorText		costText;
	public WelrinorText		lifeCount;
	public WelrinorText		timerStatement;

	public WelrinorText		description;
	public GameObject	buyButton;
    [SerializeField]
	WelrinorText				titleText;

	PlaneTweener		    tweener;

	RectTransform			myRect;

	public GameObject		heartTimer;
	public GameObject		heartNotification;
	public GameObject		heartPurchase;
	public RectTransform	popupPosition;

	int	offeredCost;

    [SerializeField]
    WelrinorText timerTxt; 

	float configAdjustFactor = 1f;

	void Awake()
	{
		myRect = GetComponent<RectTransform>();
		tweener = GetComponent<PlaneTweener>();
		// Cached once here. GetCost scales the base price by this factor.
		configAdjustFactor = AppConfig.ConfigAdjustFactor;
    }

	void OnEnable()
	{
		base.OnEnable();
		// Removing the handler before adding it keeps exactly one subscription, even if the popup
		// is enabled repeatedly.
		ItemManager.LifeChanged -= CheckLifeStatus;
		ItemManager.LifeChanged += CheckLifeStatus;
	}

	void OnDisable()
	{
		base.OnDisable();
		ItemManager.LifeChanged -= CheckLifeStatus;
	}

	// -------------------------------------------------
	public void Show(WelrinorPivot pivot = WelrinorPivot.None)
	{
		// The contents are refreshed before the show tween, so stale text never appears. The pivot
		// changes only when one is given.
		CheckLifeStatus();
		if (pivot.IsNone() == false)
		{
			myRect.pivot = pivot.ToVector2();
		}
		tweener.Show();
	}

	void CheckLifeStatus()
	{
		// At full life, the timer, notification and purchase parts are hidden and the panel is
		// moved. Otherwise they are shown, and the description depends on whether lives are at
		// zero.
		if(WelrinorSingleton<ItemManager>.Instance.IsLifeFull() == true)
		{
            description.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_LIFE_FULL));
			heartTimer.gameObject.SetActive(false);
			heartNotification.gameObject.SetActive(false);
			heartPurchase.gameObject.SetActive(false);
			popupPosition.anchoredPosition = new Vector2(0, 430);
            titleText.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_FULL_LIFE));
		}else{
            titleText.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_REFILL_LIFE));
			if(WelrinorSingleton<ItemManager>.Instance.GetLife() == 0){
                description.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_OUT_OF_LIVES));
			}else{
                description.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_BUY_FULL_LIFE_TEXT));
			}
			if(costText != null)
			{
				// BuyLife charges the value stored here.
				offeredCost = GetCost();
				costText.Set(offeredCost.ToString());
			}
			heartTimer.gameObject.SetActive(true);
			heartNotification.gameObject.SetActive(true);
			heartPurchase.gameObject.SetActive(true);
            popupPosition.anchoredPosition = new Vector2(0, 665);
        }

		lifeCount.Set(ItemManager.Lifes + "/" + ItemManager.CapOfLife);
    }

    /// <summary>
    /// Called by the WelrinorUpdater base. It resets the heading and the remaining time to full
    /// life.
    /// </summary>
    protected override void WelrinorUpdate()
	{
        timerStatement.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_TIME_TO_FULL));
		timerTxt.Set(WelrinorSingleton<ItemManager>.Instance.GetTimeToFullLife().ToWelrinorString());
    }

	public void Close()
	{
		// The null checks let Close run safely from the delayed call, even after this object is
		// destroyed.
		if (this != null && tweener != null)
		{
			tweener.Close();
		}
	}

	public void BuyLife() 
	{	
        if (WelrinorSingleton<ItemManager>.Instance.TrySpendGems(offeredCost, ReasonLabel.LifeBuy) == true)
		{
			// A successful buy adds CapOfLife lives. The close waits one second of estimated time,
			// so the delay does not depend on the game's time scale.
			WelrinorSingleton<GiftManager>.Instance.AddLife(ItemManager.CapOfLife, ReasonLabel.LifeBuy);
			LeanTween.delayedCall(gameObject, 1f, () => {
				Close();
			}).setUseEstimatedTime(true);
		}else{
			// Too few gems opens the diamond shop and passes "Life" to it.
			WelrinorSingletonSafe<PopupCanvas>.Instance.Show(PopupCanvas.PopupType.DIAMOND_SHOP, "Life");
		}
	}

	/// <summary>
	/// The cast truncates. A factor of 1 gives 40, and 1.23 gives 49.2, which becomes 49.
	/// </summary>
	private int GetCost() {
		return (int)(configAdjustFactor * 40f);
	}
}
