// Stand-in for Stan's Assets Google Mobile Ad (GoogleMobileAd): an interstitial loads, shows and closes,
// and a rewarded video loads, plays, rewards and closes, each step on later frames (the ad itself is
// not drawn). Every step is logged.
using System;
using SA.Common;
using UnityEngine;

/// <summary>
/// Every load here succeeds after LoadSeconds, so the two failed-loading events are never raised,
/// whereas a real ad request over the network can fail. The reward is always an empty type with
/// amount 1 rather than the reward set up for the ad unit.
/// </summary>
public static class GoogleMobileAd
{
	const float LoadSeconds = 0.5f;
	const float ShowSeconds = 1f;

	public static event Action OnInterstitialLoaded = delegate { };
	public static event Action<int> OnInterstitialFailedLoading = delegate { };
	public static event Action OnInterstitialOpened = delegate { };
	public static event Action OnInterstitialClosed = delegate { };
	public static event Action<string> OnAdInAppRequest = delegate { };
	public static event Action OnRewardedVideoLoaded = delegate { };
	public static event Action<int> OnRewardedVideoAdFailedToLoad = delegate { };
	public static event Action OnRewardedVideoAdOpened = delegate { };
	public static event Action OnRewardedVideoAdClosed = delegate { };
	public static event Action<string, int> OnRewarded = delegate { };

	// The ads' state lives on the stand-in runner object, so a fresh engine state starts without ads.
	static GoogleMobileAdController State { get { return StandIn.Get<GoogleMobileAdController>(); } }

	public static GoogleMobileAdController controller { get { return State; } }

	public static bool IsInterstitialReady { get { return State.interstitialReady; } }
	public static bool IsRewardedVideoReady { get { return State.videoReady; } }

	public static void Init()
	{
		Debug.Log("[GoogleMobileAd] init");
	}

	public static void ResetInterstitialReady()
	{
		State.interstitialReady = false;
	}

	public static void LoadInterstitialAd()
	{
		var state = State;
		if (state.interstitialLoading || state.interstitialReady)
			return;
		state.interstitialLoading = true;
		Debug.Log("[GoogleMobileAd] load interstitial " + state.InterstisialUnitId);
		StandIn.Later(LoadSeconds, () =>
		{
			state.interstitialLoading = false;
			state.interstitialReady = true;
			OnInterstitialLoaded();
		});
	}

	public static void ShowInterstitialAd()
	{
		if (!IsInterstitialReady)
			return;
		State.interstitialReady = false;
		Debug.Log("[GoogleMobileAd] show interstitial");
		StandIn.Later(() =>
		{
			OnInterstitialOpened();
			StandIn.Later(ShowSeconds, () =>
			{
				Debug.Log("[GoogleMobileAd] interstitial closed");
				OnInterstitialClosed();
			});
		});
	}

	public static void LoadRewardedVideo()
	{
		var state = State;
		if (state.videoLoading || state.videoReady)
			return;
		state.videoLoading = true;
		Debug.Log("[GoogleMobileAd] load rewarded video " + state.RewardedVideoAdUnitId);
		StandIn.Later(LoadSeconds, () =>
		{
			state.videoLoading = false;
			state.videoReady = true;
			OnRewardedVideoLoaded();
		});
	}

	public static void ShowRewardedVideo()
	{
		if (!IsRewardedVideoReady)
			return;
		State.videoReady = false;
		Debug.Log("[GoogleMobileAd] show rewarded video");
		StandIn.Later(() =>
		{
			OnRewardedVideoAdOpened();
			StandIn.Later(ShowSeconds, () =>
			{
				Debug.Log("[GoogleMobileAd] rewarded video finished");
				OnRewarded(string.Empty, 1);
				OnRewardedVideoAdClosed();
			});
		});
	}
}

public class GoogleMobileAdController
{
	public string InterstisialUnitId { get; private set; }
	public string RewardedVideoAdUnitId { get; private set; }

	internal bool interstitialLoading, interstitialReady, videoLoading, videoReady;

	public void SetInterstisialsUnitID(string unitId)
	{
		InterstisialUnitId = unitId;
	}

	public void SetRewardedVideoAdUnitID(string unitId)
	{
		RewardedVideoAdUnitId = unitId;
	}
}
