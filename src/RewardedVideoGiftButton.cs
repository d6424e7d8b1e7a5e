/*
 * A map button that offers a random gem reward for watching a rewarded video. It is shown only
 * when a video is ready, the player has unlocked beyond level 24 and has spent at most 30 dollars;
 * otherwise fourthCounterButton is shown in its place. A click may first open a pre-roll panel,
 * which then starts the ad. The reward goes through GiftManager once AdvManager calls back, and a
 * new amount is drawn for next time.
 */
using Welrinor;
using UnityEngine;

public class RewardedVideoGiftButton : CancelAutoPlayButton {
	public Transform preRollParent;
	public WelrinorText coins;
	public GameObject fourthCounterButton;
	/// <summary>
	/// Starts at the first configured amount; RandomizeGems replaces it in Awake.
	/// </summary>
	private int gemsToAward = AppConfig.GoldGiftRewardedVideo[0];
	private const int MAX_PURCHASE_AMOUNT = 30;
	private const string RESOURCE_NAME = "RewardedVideoPreRoll";
	private RewardedVideoPreRoll preRoll; 
	public bool preRollEnabled = true;
	public bool checkVisibility = true;

	void Awake () {
        base.Awake();

        // Visibility is rechecked whenever a video loads or an ad closes. Removing before adding
        // prevents a double subscription.
        GoogleMobileAd.OnRewardedVideoLoaded -= CheckVisibility;
        GoogleMobileAd.OnRewardedVideoAdClosed -= CheckVisibility;
        GoogleMobileAd.OnRewardedVideoLoaded += CheckVisibility;
        GoogleMobileAd.OnRewardedVideoAdClosed += CheckVisibility;
        RandomizeGems();
		CheckVisibility();
	}

	void OnDestroy () {
		GoogleMobileAd.OnRewardedVideoLoaded -= CheckVisibility;
		GoogleMobileAd.OnRewardedVideoAdClosed -= CheckVisibility;
	}

	void CheckVisibility () {
		if (checkVisibility) {
			var visible = CanShowRewardedVideo();
			gameObject.SetActive(visible);
			fourthCounterButton.SetActive(!visible);
		}
	}

	bool CanShowRewardedVideo () {
        // HasRewardedVideo(true) also requests a load when no video is ready, so a hidden button
        // can come back on the load event.
        return UnlockManager.Instance.MaxLevelUnlocked > 24 && LocalAnalytics.Instance.GetDollarsInAppPurchase() <= MAX_PURCHASE_AMOUNT && AdvManager.Instance.HasRewardedVideo(true);
    }

    void RandomizeGems () {
		gemsToAward = WelrinorRandom.pickRandom(AppConfig.GoldGiftRewardedVideo);
		coins.Set(gemsToAward.ToString());
	}

	protected override void OnClick () {
		base.OnClick();
		WelrinorGoogleAnalytics.Instance.SendEventHit("Button", "MapButtonClicked", "MapRewardedVideo");
		// The pre-roll is skipped once the player has turned it off in the panel, which writes
		// userSetting.rewardedPreRoll.
		if (preRollEnabled && WelrinorSetting.Instance.userSetting.rewardedPreRoll) {
			ShowPreRoll();
			preRoll.Show(ShowAd);
		} else {						
			ShowAd();
		}
	}

	public void ShowAd () {		
		WelrinorSingleton<AdvManager>.Instance.ShowRewardedVideo(() => {						
			RewardPlayer();
		});
	}

	void RewardPlayer () {
		// Unity's null check drops the callback if the button was destroyed while the ad was
		// playing.
		if (this == null) {
			return;
		}
		if (preRoll != null && preRoll.gameObject.activeInHierarchy) {
			preRoll.GetComponent<PlaneTweener>().Close();
		}
		var gem = new GiftManager.GiftReward(GiftManager.GiftType.GEMS, gemsToAward, ReasonLabel.RewardedVideo);
		GiftManager.Instance.GiveGift(gem);
		RandomizeGems();
	}

	/// <summary>
	/// The prefab is loaded from Resources and instantiated on first use only, then kept in preRoll
	/// and reused.
	/// </summary>
	void ShowPreRoll () {		
		if (preRoll == null) { 
			var go = Instantiate(Resources.Load(RESOURCE_NAME)) as GameObject;
			go.name = RESOURCE_NAME;
			go.transform.SetParent(preRollParent, false);
			go.SetActive(false);
			preRoll = go.GetComponent<RewardedVideoPreRoll>();
		}
		preRoll.gameObject.SetActive(true);
	}
}
