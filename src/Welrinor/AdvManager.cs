/*
 * A central gate for interstitial and rewarded ads, built on WelrinorGoogleAdsManager, which
 * Initialize must add before any ad call. It scores how premium a player is from local purchases
 * and a server tier value. Interstitials are skipped for premium or paying players. AdOpen and
 * AdClosed form a pair that mutes music and stops time while an ad is up. The pair is guarded by
 * isAdShowing, so a repeated call does nothing.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;

namespace Welrinor {
    public class AdvManager : WelrinorSingleton<AdvManager> {
        private WelrinorGoogleAdsManager welrinorGoogleAds;
        /// <summary>
        /// Starts at -100, so the time since the last interstitial is already large at startup.
        /// </summary>
        private float lastInterstitialShown = -100;
        private const bool testGUI = false;

        /// <summary>
        /// 0 when the Dalmelix device manager or its fetched purchases are absent.
        /// </summary>
        public float GlobalTierValue { get {
            if (Dalmelix.API.DalmelixAPIUserDeviceManager.HasInstance && Dalmelix.API.DalmelixAPIUserDeviceManager.Instance.lastFetchPurchases != null) {
                return Dalmelix.API.DalmelixAPIUserDeviceManager.Instance.lastFetchPurchases.TierValue;
            }
            return 0;
        } }

	    public bool CanShowAds() {
		    // Any recorded in-app spend turns interstitials off.
		    return LocalAnalytics.Instance.GetDollarsInAppPurchase() <= 0;
	    }

	    public float GetLastAdShownDeltaSec() {
		    return Time.realtimeSinceStartup - lastInterstitialShown;
	    }

        public bool IsPremiumUser () {
            return GetPremimumFactor() >= 1.0f;
        }

        /// <summary>
        /// Tiers are checked in order, and the first match wins. For example, 12 dollars gives 1.0;
        /// 3 dollars with tier 40 gives 0.9; 6 dollars with tier 0 gives 0.5; 0 dollars with tier 2
        /// gives 0.1. Only 1.0 makes IsPremiumUser true.
        /// </summary>
        public float GetPremimumFactor () {
            if (WelrinorLibSetting.IsAmazonUnderground()) {
                return 0;
            }
            
            if (LocalAnalytics.Instance.GetDollarsInAppPurchase() >= 10) {
                return 1.0f;
            }

            if (GlobalTierValue >= 40.0f) {
                return 0.9f;
            }

            if (LocalAnalytics.Instance.GetDollarsInAppPurchase() >= 5 || GlobalTierValue >= 25) {
                return 0.5f;
            }

            if (LocalAnalytics.Instance.GetDollarsInAppPurchase() >= 1 || GlobalTierValue >= 5) {
                return 0.2f;
            }

            if (GlobalTierValue >= 1.0f) {
                return 0.1f;
            }
            return 0.0f;
        }

        public bool isAdShowing;
	    public void Initialize () {
            
            welrinorGoogleAds = gameObject.AddComponent<WelrinorGoogleAdsManager>();
	    }

	    public void ShowInterstitial (float delay) {
		    // Ignoring time scale keeps the delay running while TimeScalor has time stopped.
		    LeanTween.delayedCall(delay, () => {
			    ShowInterstitial();
		    }).setIgnoreTimeScale(true);
	    }

	    public void ShowInterstitial () {
		    if (IsPremiumUser() || !CanShowAds()) {
			    return;
		    }

		    // The time is recorded only when an ad is ready; otherwise the call below just starts
		    // a load.
		    if (GoogleMobileAd.IsInterstitialReady) {
			    lastInterstitialShown = Time.realtimeSinceStartup;
		    }
		    welrinorGoogleAds.ShowInterstitial();
	    }

	    public bool HasRewardedVideo (bool cache = false) {
		    if (!welrinorGoogleAds.IsVideoLoaded) {
			    if (cache) {
				    welrinorGoogleAds.CacheVideo();
			    }
			    return false;
		    }
		    return true;
	    }
	    

	    /// <summary>
	    /// When no video is loaded, the callback is dropped and a load is requested instead.
	    /// </summary>
	    public void ShowRewardedVideo (Action rewardPlayer = null) {
		    WelrinorLog.Info("--ShowRewardedVideo--:");
		    if (welrinorGoogleAds.IsVideoLoaded) {
			    welrinorGoogleAds.ShowRewardedVideo (rewardPlayer);
		    } else {
			    HasRewardedVideo(true);
		    }
	    }

	    public void AdOpen () {		    
		    Debug.Log("-- AdvManager. Ad Open ---");
		    
		    if (!isAdShowing) {
			    WelrinorSingletonSafe<BgMusicManager>.Instance.Mute();
			    WelrinorSingleton<TimeScalor>.Instance.StopTime();
			    isAdShowing = true;
		    }
	    }

	    public void AdClosed () {		    		    
		    Debug.Log("-- AdvManager. Ad Closed ---");

		    if (isAdShowing) {      			    
			    WelrinorSingletonSafe<BgMusicManager>.Instance.UnMute();
			    WelrinorSingleton<TimeScalor>.Instance.StartTime();
			    isAdShowing = false;
		    }
	    }

        void OnGUI()
        {
		}
    }
}
