/*
 * Decides what, if anything, to show automatically when the map scene starts. Start scales the
 * ad-gap multiplier from session and usage counts, then launches ShowPopupCoroutine. The coroutine
 * waits for loading to hide, tries a forced map ad and awards pending gifts. It then tries
 * level-specific popups, then admin gifts, and finally one randomly chosen popup from ShowPopup.
 * Last-shown times per popup kind are stored under string keys in InMemoryMap and compared by
 * CheckDeltaTime. popupShowed and isUnlockGateOrAchievement together gate CanMoveLevelIndicator.
 */
using UnityEngine;
using System.Collections;
using Welrinor;

public class ShowAdPopup : WelrinorSingletonScene<ShowAdPopup>
{
    [SerializeField]
    WelrinorButtonInteractable spinWheelButton;

    [SerializeField]
    LocalGiftUI localGiftButton;

    /// <summary>
    /// Set when the forced map ad was shown this run; ShowPopup then skips its own ad option.
    /// </summary>
    bool advertisementShown = false;
    /// <summary>
    /// Becomes true only after the coroutine finishes deciding; until then CanMoveLevelIndicator
    /// returns false.
    /// </summary>
    bool popupShowed = false;

    /// <summary>
    /// Event keys for WelrinorEventManager; each is re-armed with its own hour count after its
    /// popup is shown.
    /// </summary>
    const string fbPopupKeyEvent = "FbAdPopup";
    const string fbConnectPopupKeyEvent = "FbConnectPopupKeyEvent";

    /// <summary>
    /// Gaps in seconds: the first is compared against session play time, the others against stored
    /// last-shown times.
    /// </summary>
    float FIRST_POPUP_DELAY = 10; //10 sec
    float MIN_POPUP_GAP = 60; //1 min
    float MIN_SALE_OR_IAP_POPUP_GAP = 600; //10 min
    /// <summary>
    /// Multiplies the configured minimum ad gap; Start can lower it to 0.85 or 0.7225.
    /// </summary>
    float AdvGapMulti = 1F;
	
    /// <summary>
    /// Keys under which last-shown UTC times are stored in InMemoryMap.
    /// </summary>
    string anyPopupKey = "AnyPopup";
    string salePopupKey = "SalePopup";
    string crossPromoKey = "CrossPromoPopup";
    string iapPopupKey = "IapPopup";

    System.Action unlockingFunction;
    bool isUnlockGateOrAchievement;
    /// <summary>
    /// Static, so it keeps its value across scene loads. On iPhone with the config flag set, it
    /// flips each time the coroutine reaches that point, so interstitials below level 51 appear
    /// only on alternate runs.
    /// </summary>
    static bool adShowIosToggle;

    /// <summary>
    /// Both reductions stack: more than 15 sessions and more than 5 used days give 1 × 0.85 × 0.85
    /// = 0.7225.
    /// </summary>
    void Start()
    {
        popupShowed = false;
        advertisementShown = false;

        AdvGapMulti = 1F;

        LocalAnalytics localAnalytics = WelrinorSingleton<LocalAnalytics>.Instance;
        if (localAnalytics.GetAppSessionCount() > 15)
        {
            AdvGapMulti *= 0.85F;
        }

        if (UniRate.Instance.usedDays > 5)
        {
            AdvGapMulti *= 0.85F;
        }

        StartCoroutine(ShowPopupCoroutine());

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// This also stops ShowPopupCoroutine mid-wait, in which case popupShowed stays false.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
    }

    IEnumerator ShowPopupCoroutine()
    {
        // since this is first screen, wait for loading to be hidden
        yield return new WaitUntil(WelrinorSingletonSafe<WelrinorLoading>.Instance.IsSnowFlakeHidden);
        yield return new WaitForSeconds(.1f); // wait for loading to fully hidden by animation

        // The forced ad is attempted before gifts are awarded; its result later keeps ShowPopup
        // from offering a second ad.
        advertisementShown = WelrinorSingleton<AdvLocationManager>.Instance.ShowAd(AdLocation.MAP_FORCE, 0F);

        GiftUI.Instance.AwardPendingGifts();
        
        // Nothing further is shown until gift awarding has finished, so gift dialogs and popups do
        // not overlap.
        yield return new WaitUntil(GiftUI.Instance.IsNotAwardingGift);

        if(ConfigDownloader.Instance.config.setting.EnableAdShowIosToggle && Application.platform == RuntimePlatform.IPhonePlayer)
        {
            adShowIosToggle = !adShowIosToggle;
        }
        else
        {
            adShowIosToggle = true;
        }

     
        // Checks run in order and stop at the first that shows something: level-specific popups,
        // then an admin gift. A general popup comes last, and only at max level 8 or above, after
        // more than 10 seconds of session play and more than 60 seconds since any popup.
        if (!ShowLevelSpecificPopups())
        {
            if (!AdminGiftChecker.Instance.AwardGiftIfAny())
            {
                if (UnlockManager.Instance.MaxLevelUnlocked >= 8)
                {
                    if (LocalAnalytics.Instance.GetSessionPlayTimeInSeconds() > FIRST_POPUP_DELAY)
                    {
                        if (CheckDeltaTime(anyPopupKey, MIN_POPUP_GAP))
                        {
                            ShowPopup();
                        }
                    }
                }
            }
        }
        // Set whether or not anything was shown, which releases CanMoveLevelIndicator.
        popupShowed = true;
    }

    /// <summary>
    /// Returns true if it showed something. The level 9 and 15 rewards require the newly unlocked
    /// level to equal the max unlocked level. They set NewLevelRewardRecieved, which blocks them on
    /// later visits. The overlay button placed over the map's gift or spin-wheel button forwards
    /// the tap to that button.
    /// </summary>
    bool ShowLevelSpecificPopups()
    {
        if (LevelSelectController.NewUnlockedLevel == 9 && UnlockManager.Instance.MaxLevelUnlocked == 9
            && LevelSelectController.NewLevelRewardRecieved == false)
        {
            PlayGiftManager.Instance.MarkReady();
            var dialog = WelrinorSingletonSafe<WelrinorDialog>.Instance.Show(
                TextStrings.Get(Google2u.Localization.rowIds.ID_COLLECT_GIFT),
                TextStrings.Get(Google2u.Localization.rowIds.ID_TREASURE),
                null, false,
                WelrinorSingletonSafe<SpriteLoader>.Instance.others.giftBox,
                TweenMe.ShowEffect.Scale0to1, WelrinorPivot.None, string.Empty, false);
            var overlayPos = new Vector2(localGiftButton.transform.position.x, localGiftButton.transform.position.y);
            dialog.ShowOverlayButton(overlayPos, OverlayButtonController.OverlayItem.FREE_TREASURE, () =>
                {
                    localGiftButton.ButtonClicked();
                });
            LevelSelectController.needShowPlayDialog = false;
            LevelSelectController.NewLevelRewardRecieved = true;
            return true;
        }
        else if (LevelSelectController.NewUnlockedLevel == 15 && UnlockManager.Instance.MaxLevelUnlocked == 15
            && LevelSelectController.NewLevelRewardRecieved == false)
        {
            var dialog = WelrinorSingletonSafe<WelrinorDialog>.Instance.Show(
                TextStrings.Get(Google2u.Localization.rowIds.ID_COLLECT_SPINWHEEL),
                TextStrings.Get(Google2u.Localization.rowIds.ID_MAGIC_WHEEL),
                null, false,
                WelrinorSingletonSafe<SpriteLoader>.Instance.mapIcon.spinWheel,
                TweenMe.ShowEffect.Scale0to1, WelrinorPivot.None, string.Empty, false);
            var overlayPos = new Vector2(spinWheelButton.transform.position.x, spinWheelButton.transform.position.y);
            dialog.ShowOverlayButton(overlayPos, OverlayButtonController.OverlayItem.SPIN_WHEEL, () =>
                {
                    spinWheelButton.FireClick();
                });
            LevelSelectController.needShowPlayDialog = false;
            LevelSelectController.NewLevelRewardRecieved = true;
            return true;
        }
        else if (UnlockManager.WELCOME_PACK_LEVEL.Contains(LevelSelectController.NewUnlockedLevel)
			&& LevelSelectController.NewUnlockedLevel == UnlockManager.Instance.MaxLevelUnlocked
            && !SeasonalPackManager.Instance.IsPackPurchased(SeasonalPackManager.PackType.WELCOME))
        {
            BuyDialog.Instance.BuyItem("WelcomePack", stopTime: false, source: "MapAdPopup");
            return true;
        }

        // All five lookups run before any is used; only the first non-unknown result, in the order
        // below, is shown.
        Animals toUnlockAnimal = UnlockManager.Instance.ToUnlockAnimal(LevelSelectController.NewUnlockedLevel, unlockOneTimeOnly: true);
        BoostType toUnlockBoost = UnlockManager.Instance.ToUnlockBoost(LevelSelectController.NewUnlockedLevel, unlockOneTimeOnly: true);
        RescueBirdTheme toUnlockBabyBirdTheme = UnlockManager.Instance.ToUnlockBabyBirdTheme(LevelSelectController.NewUnlockedLevel, unlockOneTimeOnly: true);
        CharacterTheme toUnlockCharacterTheme = UnlockManager.Instance.ToUnlockCharacterTheme(LevelSelectController.NewUnlockedLevel, unlockOneTimeOnly: true);
        EnemyTheme toUnlockEnemyTheme = UnlockManager.Instance.ToUnlockDragonTheme(LevelSelectController.NewUnlockedLevel, unlockOneTimeOnly: true);

        // show unlocking of animals --> boosts --> babyBirdThemes --> characterThemes and so on..
        if (toUnlockAnimal != Animals.unknown)
        {
            WelrinorSingletonSafe<UnlockUI>.Instance.UnlockAnimal(toUnlockAnimal, WelrinorPivot.None);
            return true;
        }
        else if (toUnlockBoost != BoostType.None)
        {
            WelrinorSingletonSafe<UnlockUI>.Instance.UnlockBoost(toUnlockBoost, WelrinorPivot.None);
            return true;
        }
        else if (toUnlockBabyBirdTheme != RescueBirdTheme.Unknown)
        {
            WelrinorSingletonSafe<UnlockUI>.Instance.UnlockBabyBirdTheme(toUnlockBabyBirdTheme, WelrinorPivot.None);
            return true;
        }
        else if (toUnlockCharacterTheme != CharacterTheme.Unknown)
        {
            WelrinorSingletonSafe<UnlockUI>.Instance.UnlockCharacterTheme(toUnlockCharacterTheme, WelrinorPivot.None);
            return true;
        }
        else if(toUnlockEnemyTheme != EnemyTheme.Unknown)
        {
            WelrinorSingletonSafe<UnlockUI>.Instance.UnlockDragonTheme(toUnlockEnemyTheme, WelrinorPivot.None);
            return true;
        }
        else if (WelrinorMapAchievementManager.Instance.IsAchievementLevel(UnlockManager.Instance.MaxLevelUnlocked - 1)
            && WelrinorMapAchievementManager.Instance.IsAchievementLevel(LevelSelectController.NewUnlockedLevel - 1)
            && LevelSelectController.NewLevelRewardRecieved == false)
        {
            CallUnlockingFunction();
            return true;
        }
        else if ((UnlockManager.Instance.MaxLevelUnlocked - 1) % 20 == 0)
        {  // at 20, 40, 60 etc
            CallUnlockingFunction();
            return true;
        }
        else if (WelrinorSingleton<WelrinorReachability>.Instance.IsReachable)
        {
            if (UniRate.Instance.ShouldPromptForRating() ||
               (!UniRate.Instance.ratedAnyVersion && UnlockManager.RATE_LEVELS.Contains(GlobalData.GetCurrentLevel())))
            {
                // Prompting for rating
                RateDialog.Instance.Prompt();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Stores the action to run for an unlock gate or achievement and returns OnUnlockingComplete.
    /// The caller must invoke that when done, so scrolling is re-enabled and the level indicator
    /// can move again.
    /// </summary>
    public System.Action SetUnlockingFunction(System.Action unlockFunc)
    {
        unlockingFunction = unlockFunc;
        return OnUnlockingComplete;
    }

    public void CallUnlockingFunction()
    {
        // The flag is set before the null check, so with no function stored it stays set until
        // OnUnlockingComplete is called.
        isUnlockGateOrAchievement = true;
        if (unlockingFunction != null)
        {
            TouchScroller.Enabled = false;
            unlockingFunction();
        }
    }

    public void OnUnlockingComplete()
    {
        TouchScroller.Enabled = true;
        isUnlockGateOrAchievement = false;
    }

    public bool CanMoveLevelIndicator()
    {
        return popupShowed && !isUnlockGateOrAchievement;
    }

    /// <summary>
    /// Tries candidates in a fixed order and shows at most one, using shown to skip the rest. The
    /// order is sale shop, cross-promo, Facebook connect, Facebook invite, interstitial ad, then an
    /// IAP offer. Example with a premium factor of 0.5: sale weight 50 (clamped to 10..90), promo
    /// weight 50 (clamped to 20..60), cross-promo gap 120 seconds and ad weight 90 × 0.5 = 45.
    /// </summary>
    void ShowPopup()
    {
        bool shown = false;
        float saleOrIAPProb = Mathf.Clamp(100 * AdvManager.Instance.GetPremimumFactor(), 10, 90);

        DailySale.SaleInfo saleInfo = SaleManager.Instance.GetIAPSaleInfo();
        // The sale branch needs an active IAP sale, a successful weighted roll and more than 600
        // seconds since the last sale popup.
        if (!shown && saleInfo != null && WelrinorRandom.getRandomWeightageBool(saleOrIAPProb)
            && CheckDeltaTime(salePopupKey, MIN_SALE_OR_IAP_POPUP_GAP))
        {
            shown = true;
            SetTime(salePopupKey);
            PopupCanvas.Instance.Show(PopupCanvas.PopupType.DIAMOND_SHOP, source: "MapAdPopup.Sale");
        }

        float promoProb = Mathf.Clamp(100 * AdvManager.Instance.GetPremimumFactor(), 20, 60);
        if (!shown && UnlockManager.Instance.MaxLevelUnlocked >= 16 && WelrinorRandom.getRandomWeightageBool(promoProb)
            && CheckDeltaTime(crossPromoKey, AdvManager.Instance.GetPremimumFactor() * 240))
        {
            PromoApp app = AppInstallChecker.Instance.GetAppToPromote();
            // The cross-promo only counts as shown when there is an app to promote; otherwise the
            // later candidates are still tried.
            if (app != null)
            {
                shown = true;
                SetTime(crossPromoKey);
                CrossPromoUI.Instance.Show(app, true);
            }
        }

        // Offered from max level 399 to players not logged in to Facebook, then suppressed for 96
        // hours through the event manager.
        if (!shown && UnlockManager.Instance.MaxLevelUnlocked >= 399 && FacebookManager.HasInstance && !FacebookManager.Instance.IsLoggedIn &&
            WelrinorEventManager.Instance.IsReady(fbConnectPopupKeyEvent, true))
		{
			WelrinorEventManager.Instance.ResetRegisterEventHours(fbConnectPopupKeyEvent, 96);
            FBConnectUI.Instance.Show();
			shown = true;
		}
        
        // Invite prompt for logged-in players from level 10, re-armed for 40 hours, and gated by
        // LastInvitedHoursGap(80).
        if (!shown && UnlockManager.Instance.MaxLevelUnlocked >= 10 && FacebookManager.Instance.IsLoggedIn && WelrinorEventManager.Instance.IsReady(fbPopupKeyEvent, true) && FbAppRequestManager.Instance.LastInvitedHoursGap(80))
		{
            string yes = TextStrings.Get(Google2u.Localization.rowIds.ID_YES);
            shown = true;
            WelrinorEventManager.Instance.ResetRegisterEventHours(fbPopupKeyEvent, 40);
            string title = Communicator.FbInviteDialog();
            string text = TextStrings.Get(Google2u.Localization.rowIds.ID_SOCIAL_REWARD_FB_INVITE);
            // The leaderboard popup is opened behind the invite dialog and closed again from the
            // dialog's close handler, whichever button is pressed.
            PopupCanvas.Instance.Show(PopupCanvas.PopupType.DALMELIX_LEADERBOARD, string.Empty, WelrinorPivot.None, 99);
            WelrinorSingletonSafe<WelrinorDialog>.Instance.Show(title, text, new []{yes}, true,
                WelrinorSingletonSafe<SpriteLoader>.Instance.others.inviteFriends, TweenMe.ShowEffect.Scale0to1).Closed += button =>
                    {
                        if(button == yes)
                        {
                            FbAppRequestManager.Instance.InviteAll();
                        }
                        if(PopupCanvas.HasInstance)
                        {
                            PopupCanvas.Instance.dalmelixLeaderboardPlane.CloseDisable();
                        }
                    };
		}

        float advProb = (1 - AdvManager.Instance.GetPremimumFactor());
        // ShowAdvertisement returns true once the ad gap has passed even if the iOS toggle held
        // back the interstitial, so that case still counts as shown.
        if (!shown && !advertisementShown && UnlockManager.Instance.MaxLevelUnlocked >= UnlockManager.MIN_LEVEL_FOR_AD && WelrinorRandom.getRandomWeightageBool(90 * advProb) && ShowAdvertisement())
        {                                                                                                                                                                      // haven't shown any ad
            shown = true;
        }

        // IAP offer gated by max level 11 and 600 seconds since the last IAP popup. It flips a
        // coin between a gold sku and a product sku from BuyDialog. The weight passed is
        // saleOrIAPProb × 60, for example 50 × 60 = 3000.
        if (!shown && UnlockManager.Instance.MaxLevelUnlocked >= 11 && WelrinorRandom.getRandomWeightageBool(saleOrIAPProb * 60)
            && CheckDeltaTime(iapPopupKey, MIN_SALE_OR_IAP_POPUP_GAP))
        {
            shown = true;
            SetTime(iapPopupKey);
            BuyDialog.Instance.BuyItem(itemSku: 
                WelrinorRandom.getRandomBool() ? 
                BuyDialog.Instance.GetProbableGoldSku() : BuyDialog.Instance.GetProbableProductSku(), stopTime: false, source: "MapAdPopup");
        }

        // Only a shown popup resets the any-popup time; otherwise the next run does not have to
        // wait the 60-second gap.
        if (shown)
        {
            SetTime(anyPopupKey);
        }
        else
        {
            WelrinorLog.Warn("No popup to show");
        }
    }

    /// <summary>
    /// A key never set reads as DateTime.MinValue, so the elapsed time is enormous and the check
    /// passes the first time; both sides use UTC.
    /// </summary>
    bool CheckDeltaTime(string key, float second)
    {
        System.DateTime time = InMemoryMap.Instance.Get(key, System.DateTime.MinValue);
        var delta = System.DateTime.UtcNow.Subtract(time);

        return delta.TotalSeconds > second;
    }

    void SetTime(string key)
    {
        InMemoryMap.Instance.Set(key, System.DateTime.UtcNow);
    }

    /// <summary>
    /// Gap example: a configured MinGap of 120 with multiplier 0.7225 needs more than about 86.7
    /// seconds since the last ad.
    /// </summary>
    bool ShowAdvertisement()
    {
        if (AdvManager.Instance.GetLastAdShownDeltaSec() > ConfigDownloader.Instance.config.setting.MinGap * AdvGapMulti)
        {
            if (adShowIosToggle || UnlockManager.Instance.MaxLevelUnlocked > 50)
            {
				AdvManager.Instance.ShowInterstitial();
			}
            return true;
        }

        return false;
    }
}
