/*
 * Runs the spin-wheel screen. Check reloads the purchase index, grants a free spin when the
 * 24-hour event is ready, and then either shows the buy button with its price (no spins) or hides
 * it and arms the wheel. The wheel callbacks lock the close button on tap, spend a spin at start,
 * and pay the prize at the finish before calling Check again. WelrinorUpdate polls the event each
 * tick and shows a countdown when no spins remain. buyIndex selects the price from SPIN_WHEEL_COST
 * and is persisted in ObscuredPrefs; a free spin resets it to 0.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Google2u;
using Welrinor;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpinWheelUI : WelrinorUpdater {
    public LuckyWheel wheel;
    public TweenMe buySpinButton;
    public WelrinorText spinNowText;
    public WelrinorText nextFreeSpinText;
    public WelrinorText buySpinPrice;
    public WelrinorButtonInteractable close;

    public const string MY_EVENT_KEY = "SpinWheelEvent";
    public const int MY_EVENT_HOURS = 24;

    private bool isWheelSpinning;

    [SerializeField]
    private Transform spawnPoint;
    private int buyIndex;
    [SerializeField]
    private GameObject spinWheelNotification;
    private const string BUY_INDEX_KEY = "SpinWheelUI.buyIndex";
    [SerializeField]
    private PlaneTweener spinUITween;
    [SerializeField]
    private GameObject tapForceButton;
    /// <summary>
    /// Multiplies every spin price; it stays at 1 until Awake reads AppConfig.
    /// </summary>
    private float configAdjustFactor = 1f;

	void Awake() {
        if(nextFreeSpinText != null){
            SetEnableSpinTimer(false);
        }
        configAdjustFactor = AppConfig.ConfigAdjustFactor;
        Check();
	}

	public void EnableSpin() {
		// The spinning guard stops Check from re-arming the wheel with a new prize in mid-spin.
		if(ItemManager.Spins > 0 && !isWheelSpinning) {
			// The prize is drawn before the spin, and the wheel is told which section to land on.
			GiftManager.GiftType type= GetExpectedPrize();
            wheel.Initialize(GetSection(type), OnTapDownOnWheel, OnWheelStarted, OnWheelFinished);
		}
	}

	GiftManager.GiftType GetExpectedPrize(){
        return WelrinorSingleton<GiftManager>.Instance.GetRandomGift(true).type;
	}

	int GetMyQuantity(GiftManager.GiftType myGiftType){
		switch (myGiftType) {
			case GiftManager.GiftType.GEMS:
                // The first spin-wheel gift draws from the FirstGoldGift list; later ones draw
                // from the regular list.
                return WelrinorRandom.pickRandom(GiftUI.IsFirstGift(ReasonLabel.SpinWheelGift) ? AppConfig.FirstGoldGift.GoldGiftSpinWheel : AppConfig.GoldGiftSpinWheel);
            case GiftManager.GiftType.LIFE:
                // Tops lives up to the cap, with a minimum of 1: cap 5 and lives 3 give 2, and
                // lives 5 gives 1.
                return Mathf.Max(1, ItemManager.CapOfLife - ItemManager.Lifes);
            default:
                return 1;
		}
	}

    /// <summary>
    /// GetPrize and GetSection are inverse maps over sections 0–7 and must change together; unknown
    /// input is logged and falls back to GEMS or section 0.
    /// </summary>
    public GiftManager.GiftType GetPrize(int section) {
        switch(section) {
            case 0: return GiftManager.GiftType.GEMS;
            case 1: return GiftManager.GiftType.JACKPOT;
            case 2: return GiftManager.GiftType.FIREBALL;
            case 3: return GiftManager.GiftType.BOMB;
            case 4: return GiftManager.GiftType.ARROW;
            case 5: return GiftManager.GiftType.SNAKE;
            case 6: return GiftManager.GiftType.LIFE;
            case 7: return GiftManager.GiftType.COLORFUL;

            default:
                WelrinorLog.Error("SpinWheelUI.GetPrize : Invalid section: "+section);
                return GiftManager.GiftType.GEMS;
        }
    }

    public int GetSection(GiftManager.GiftType gift) {
        switch(gift) {
            case GiftManager.GiftType.GEMS:     return 0;
            case GiftManager.GiftType.JACKPOT:  return 1;
            case GiftManager.GiftType.FIREBALL: return 2;
            case GiftManager.GiftType.BOMB:     return 3;
            case GiftManager.GiftType.ARROW:    return 4;
            case GiftManager.GiftType.SNAKE:    return 5;
            case GiftManager.GiftType.LIFE:     return 6;
            case GiftManager.GiftType.COLORFUL: return 7;

            default:
                WelrinorLog.Error("SpinWheelUI.GetSection : Invalid GiftType: "+gift);
                return 0;
        }
    }

    void OnTapDownOnWheel() {
        isWheelSpinning     = true;
        // Close is blocked as soon as the wheel is touched, before the spin actually starts.
        this.close.IsInteractable = false;
    }

    void OnWheelStarted() {
        isWheelSpinning     = true;
        spinNowText.Set(string.Empty);
		// The spin is charged when the wheel starts, not on tap-down.
		WelrinorSingleton<ItemManager>.Instance.SpendSpin(1);
	}

    GiftManager.GiftReward newGiftReward(GiftManager.GiftType giftType) {
        return new GiftManager.GiftReward(giftType, GetMyQuantity(giftType), ReasonLabel.SpinWheelGift);
    }
    
    void OnWheelFinished(int section) {
        GiftManager.GiftType type= GetPrize(section);
        WelrinorLog.Warn("OnWheelFinished.Reward: " + type);
		// Landing on gems or the jackpot gives a bundle: lives, gems and one random unlocked booster.
		if(type == GiftManager.GiftType.GEMS || type == GiftManager.GiftType.JACKPOT) {
            var rewards = new List<GiftManager.GiftReward>();
            rewards.Add(newGiftReward(GiftManager.GiftType.LIFE));
            rewards.Add(newGiftReward(GiftManager.GiftType.GEMS));
            rewards.Add(CheckUnlockedGift());
            WelrinorSingletonScene<GiftUI>.Instance.GiveGifts(rewards);
		}else {
            var gift= newGiftReward(type);
			// Every other prize is a single gift, spawned at spawnPoint's position.
			WelrinorSingleton<GiftManager>.Instance.GiveGift(gift, spawnPoint.position);
		}

        // isWheelSpinning is cleared before Check, so EnableSpin sets up the next owned spin.
        isWheelSpinning     = false;
        Check();
        spinNowText.Set(TextStrings.Get(Localization.rowIds.ID_SPIN_NOW));
	}

    /// <summary>
    /// Collects the unlocked boosters in a fixed order and picks one at random; the Magic boost
    /// maps to COLORFUL.
    /// </summary>
    GiftManager.GiftReward CheckUnlockedGift() {
        List<GiftManager.GiftType> uGift = new List<GiftManager.GiftType>();

        if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Bomb)) {
            uGift.Add(GiftManager.GiftType.BOMB);
        }
        if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Arrow)) {
            uGift.Add(GiftManager.GiftType.ARROW);
        }
        if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Snake)) {
            uGift.Add(GiftManager.GiftType.SNAKE);
        }
        if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Fireball)) {
            uGift.Add(GiftManager.GiftType.FIREBALL);
        }
        if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Magic)) {
            uGift.Add(GiftManager.GiftType.COLORFUL);
        }
        return newGiftReward(WelrinorRandom.pickRandom(uGift));
    }

	void Check(){
        // Re-reading the stored index each time keeps the price in step with ObscuredPrefs.
        ReadBuyIndex();
        if(WelrinorSingleton<WelrinorEventManager>.Instance.IsReady(MY_EVENT_KEY, true)){
            WelrinorSingleton<WelrinorEventManager>.Instance.ResetRegisterEventHours(MY_EVENT_KEY, MY_EVENT_HOURS);
            // AddFreeSpin also zeroes buyIndex, so the next purchase is charged at the first
            // price.
            AddFreeSpin();
        }

		if(ItemManager.Spins == 0){
            buySpinPrice.Set(GetSpinPrice().ToString());
            buySpinButton.Show(null);
		}else{
            // The close callback may run after this object is destroyed, so both objects are
            // null-checked before deactivating.
            buySpinButton.Close(() => {
                if (this != null && buySpinButton != null) {
                    buySpinButton.gameObject.SetActive(false);
                }
            });
			EnableSpin();

            SetEnableSpinTimer(false);
		}
	}

	public void BuySpinClicked(){
        int cpSpinPrice = GetSpinPrice();
        if(WelrinorSingleton<ItemManager>.Instance.TrySpendGems(cpSpinPrice, ReasonLabel.SpinWheelBuy)){
            AddPurchasedSpin();
            Check();
		}else {
            // When the gems cannot be spent, no spin is added and the diamond shop opens instead.
            WelrinorSingletonSafe<PopupCanvas>.Instance.Show(PopupCanvas.PopupType.DIAMOND_SHOP, "SpinWheel");
        }
	}

    protected override void WelrinorUpdate() {
        base.WelrinorUpdate();
        // Passing false here only polls the event; Check then resets the timer and grants the
        // spin.
        if(WelrinorSingleton<WelrinorEventManager>.Instance.IsReady(MY_EVENT_KEY, false)){
            Check();
        }

        if (ItemManager.Spins > 0 || isWheelSpinning) {
            SetEnableSpinTimer(false);
        } else {
            SetEnableSpinTimer(true);
            nextFreeSpinText.Set(TextStrings.GetFmt(Localization.rowIds.ID_WHEEL_FREE_SPIN,
                WelrinorExtensions.ValidateRTL("<size=50><color=#CE0F0FFF>$</color></size>").Replace("$", WelrinorSingleton<WelrinorEventManager>.Instance.GetTimeRemaining(MY_EVENT_KEY).ToWelrinorString())));
        }

        this.close.IsInteractable = !isWheelSpinning;
    }

    void AddFreeSpin() {
        buyIndex = 0;
		WelrinorSingleton<ItemManager>.Instance.AddSpin(1, true);
        BuyIndexChanged();
    }

    void AddPurchasedSpin() {
        buyIndex ++;
        WelrinorSingleton<ItemManager>.Instance.AddSpin(1, false);
        BuyIndexChanged();
    }

    int GetSpinPrice() {
        // Clamps the index to the last entry, so prices stop rising past the table: with length 3,
        // buyIndex 5 becomes 2.
        if(buyIndex >= AppConfig.SPIN_WHEEL_COST.Length) {
            buyIndex = AppConfig.SPIN_WHEEL_COST.Length - 1;
        }
        // The int cast truncates: a factor of 1.5 and a cost of 15 give 22.
        return (int)(configAdjustFactor * AppConfig.SPIN_WHEEL_COST[buyIndex]);
    }

    void BuyIndexChanged() {
        ObscuredPrefs.SetInt(BUY_INDEX_KEY, buyIndex);
    }

    void ReadBuyIndex() {
        buyIndex = ObscuredPrefs.GetInt(BUY_INDEX_KEY, 0);
    }

    void SetEnableSpinTimer(bool value) {
        // Shows or hides the countdown text's parent together with the notification object.
        nextFreeSpinText.transform.parent.gameObject.SetActive(value);
        spinWheelNotification.SetActive(value);
    }

    public void Show() {
        spinUITween.Show(null);
    }

    public void CloseSpinWheel() {
        // tapForceButton is hidden before the panel's close tween runs.
        tapForceButton.SetActive(false);
        spinUITween.CloseDisable();
    }
}
