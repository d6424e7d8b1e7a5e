/*
 * Wraps the GoogleMobileAd plugin. Start initializes it, subscribes to interstitial and rewarded
 * video events, sets the unit ids and begins loading both kinds of ad. Each ad kind is reloaded
 * after it closes, and loads are skipped for premium users. A rewarded video's callback runs only
 * on close, and only if the plugin's reward event fired first, so closing early gives nothing.
 * Open and close events are passed to AdvManager, which mutes and pauses the game.
 */
using UnityEngine;
using Welrinor;
using System;


public class WelrinorGoogleAdsManager : MonoBehaviour {


    private const bool DUMMY_LOAD_ENABLED = false;
    private const string DUMMY_AD_LOADED_COUNT = "DUMMY_AD_LOADED_COUNT";
    private const int MAX_DUMMY_AD_LOAD = 2;



    void Start () {

        GoogleMobileAd.Init ();
		GoogleMobileAd.OnInterstitialLoaded += OnInterstisialsLoaded;
		GoogleMobileAd.OnInterstitialOpened += OnInterstisialsOpen;
		GoogleMobileAd.OnInterstitialFailedLoading += OnInterstitialFailedLoading;
		GoogleMobileAd.OnInterstitialClosed += OnInterstisialsClosed;
		GoogleMobileAd.OnAdInAppRequest += OnAdInAppRequest;

        // Goes straight to DummyAdRequestFinished, which sets the interstitial id and starts the
        // first load.
        RequestDummyChartboostAd();

        
        // The rewarded id is set before CacheVideo, so the first load uses it.
        GoogleMobileAd.controller.SetRewardedVideoAdUnitID(GetRewardedVideoId());
        GoogleMobileAd.OnRewardedVideoLoaded += OnRewardedVideoLoaded;
        GoogleMobileAd.OnRewardedVideoAdFailedToLoad += OnRewardedVideoAdFailedToLoad;
        GoogleMobileAd.OnRewardedVideoAdOpened += OnRewardedVideoAdOpened;
        GoogleMobileAd.OnRewardedVideoAdClosed += OnRewardedVideoAdClosed;
        CacheVideo();
	}

    string GetInterstitialId () {
        if (Application.platform == RuntimePlatform.Android) {
            return "ca-app-pub-0000000000000000/ANDROID_INTERSTITIAL_ID";
        } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            return "ca-app-pub-0000000000000000/IOS_INTERSTITIAL_ID";
        }

        // Other platforms get an empty id and an error log.
        WelrinorLog.Error("Unknown platform for advertisement: " + Application.platform);
        return string.Empty;
	}

    string GetRewardedVideoId () {
        if (Application.platform == RuntimePlatform.Android) {
            return "ca-app-pub-0000000000000000/ANDROID_REWARDED_VIDEO_ID";
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            return "ca-app-pub-0000000000000000/IOS_REWARDED_VIDEO_ID";
        }
        WelrinorLog.Error("Unknown platform for advertisement: " + Application.platform);
        return string.Empty;
    }

	string GetChartboostInterstitialId () {
		if (Application.platform == RuntimePlatform.Android) {
			return "ca-app-pub-0000000000000000/ANDROID_CHARTBOOST_INTERSTITIAL_ID";
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {			
			return "ca-app-pub-0000000000000000/IOS_CHARTBOOST_INTERSTITIAL_ID";
		}

		WelrinorLog.Error("Unknown platform for advertisement: " + Application.platform);
		// No dummy ad here: null never equals the interstitial id (empty here too), so a loaded or
		// failed interstitial is not taken for the dummy and reloaded without end.
		return null;
	}

    void RequestDummyChartboostAd () {
        DummyAdRequestFinished();
    }

    /// <summary>
    /// Clears the plugin's ready state before a fresh load under the interstitial id.
    /// </summary>
    void DummyAdRequestFinished () {
        GoogleMobileAd.controller.SetInterstisialsUnitID(GetInterstitialId());
        GoogleMobileAd.ResetInterstitialReady();
        CacheInterstitial();
    }

    public void CacheInterstitial () {
        if (!WelrinorSingleton<AdvManager>.Instance.IsPremiumUser()) {
            GoogleMobileAd.LoadInterstitialAd();
        }
    }

    public void ShowInterstitial () {
        
        // When nothing is ready, this call only starts a load; the ad is not shown later on its
        // own.
        if (GoogleMobileAd.IsInterstitialReady) {
            GoogleMobileAd.ShowInterstitialAd();
        } else {
            CacheInterstitial();
        }
    }

    void OnInterstisialsLoaded () { 
        
        // Only loads under the dummy id are counted in PlayerPrefs and followed by a switch back
        // to the interstitial id; other loads do nothing here.
        if (GoogleMobileAd.controller.InterstisialUnitId == GetChartboostInterstitialId()) {			
            PlayerPrefs.SetInt(DUMMY_AD_LOADED_COUNT, 1 + PlayerPrefs.GetInt(DUMMY_AD_LOADED_COUNT, 0));
            DummyAdRequestFinished();
		}
    }
    void OnInterstitialFailedLoading (int errorCode) { 
        if (GoogleMobileAd.controller.InterstisialUnitId == GetChartboostInterstitialId()) {
			Debug.Log("googleads  OnInterstitialFailedLoading is DUMMY: " + errorCode);
            DummyAdRequestFinished();
        }
    }
    void OnInterstisialsOpen () { 		

        WelrinorLog.Info("googleads  OnInterstisialsOpen");
        WelrinorSingleton<AdvManager>.Instance.AdOpen();
	}

    /// <summary>
    /// Loading the next interstitial on close keeps one ready for the next ShowInterstitial.
    /// </summary>
    void OnInterstisialsClosed (){ 
        WelrinorLog.Info("googleads  OnInterstisialsClosed");
        WelrinorSingleton<AdvManager>.Instance.AdClosed();
        CacheInterstitial();
    }

	/// <summary>
	/// The plugin's in-app request is passed on as a purchase of the given sku.
	/// </summary>
	void OnAdInAppRequest (string sku) {
		WelrinorLog.Info("googleads OnAdInAppRequest : " + sku);
        BillingManager.Instance.Purchase(sku);
    }

    public bool IsVideoLoaded { 
        get {
            return GoogleMobileAd.IsRewardedVideoReady; 
        } 
    }

	public void CacheVideo () {
		WelrinorLog.Info("googleads CacheVideo : ");
        // Skipped while an ad is on screen, which also blocks the load in ShowRewardedVideo during
        // an ad. The close handler clears isAdShowing through AdClosed before it calls this
        // method.
        if (WelrinorSingleton<AdvManager>.Instance.IsPremiumUser() || WelrinorSingleton<AdvManager>.Instance.isAdShowing) {
            return;
        }
		GoogleMobileAd.LoadRewardedVideo();
    }

    void OnRewardedVideoLoaded () {
    }

    void OnRewardedVideoAdFailedToLoad(int error) {  
    }

    void OnRewardedVideoAdOpened () {
        Debug.Log("googleads  OnRewardedVideoAdOpened");
		WelrinorSingleton<AdvManager>.Instance.AdOpen();
	}

    /// <summary>
    /// AdClosed runs first, so music and time are restored before the reward callback, and
    /// isAdShowing is cleared before CacheVideo, which would otherwise return early. The callback
    /// runs once and is then cleared.
    /// </summary>
    void OnRewardedVideoAdClosed () { 
        Debug.Log("googleads  OnRewardedVideoAdClosed" );
        WelrinorSingleton<AdvManager>.Instance.AdClosed();
        if (awardReward && toReward != null) {
            awardReward = false;
            toReward();
            toReward = null;
        }
        CacheVideo();
    }
    System.Action toReward;

    /// <summary>
    /// A new call replaces any pending callback and resets awardReward, so only the latest show can
    /// reward. OnRewarded is removed before being added, keeping a single subscription.
    /// </summary>
    public void ShowRewardedVideo (Action toReward = null) {
        Debug.Log("googleads  ShowRewardedVideo: " + IsVideoLoaded);
        this.toReward = toReward;
        awardReward = false;
        GoogleMobileAd.OnRewarded -= OnRewarded;
        GoogleMobileAd.OnRewarded += OnRewarded;
        if (IsVideoLoaded) {
            GoogleMobileAd.ShowRewardedVideo();
        } else {
            CacheVideo();
        }
    }

    bool awardReward;
    /// <summary>
    /// Unsubscribes itself so it fires once per show. It only sets the flag and leaves the reward
    /// to the close event.
    /// </summary>
    void OnRewarded (string dummy, int dumm) {
        Debug.Log("GoogleMobileAd.OnRewarded" + IsVideoLoaded);
        GoogleMobileAd.OnRewarded -= OnRewarded;
        awardReward = true;
    }
}
