/*
 * A panel shown before a rewarded video. It runs the supplied callback when its video button is
 * pressed and stores whether the pre-roll should appear again. That choice is written only when
 * the video button is pressed.
 */
using System;
using UnityEngine;
using Welrinor;

public class RewardedVideoPreRoll : MonoBehaviour {
	private const string RewardedVideoPreRollContent = "RewardedVideoPreRoll";

	private PlaneTweener content;

	private Action onWatchVideo;

	void Awake () {
		content = GetComponent<PlaneTweener>();
		gameObject.SetActive(false);
	}

	public void Show (Action onWatchVideo = null) {
		gameObject.SetActive(true);
		this.onWatchVideo = onWatchVideo;
		content.Show();
	}

	private bool tick = true;
	public void DontShowPreRoll (bool check) {
		// A checked box stores false, which turns the pre-roll off in user settings.
		tick = !check;
	}

	public void VideoAdButtonClick () {
		// With no callback the button does nothing, and the panel stays open.
		if (onWatchVideo != null) {
			onWatchVideo();
			WelrinorSetting.Instance.userSetting.rewardedPreRoll = tick;
			GetComponent<PlaneTweener>().Close();
		}
	}
}
