/*
 * Lets this screenshot share button share a screen recording instead. Check stops any running
 * recording and shows the video sprite, with the gift icon visible only when a gift can be
 * awarded; otherwise it restores the screenshot image. A click shares the recording if one exists
 * and runs Check again a second later; without a recording the base screenshot share runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Welrinor;

[System.Obsolete("Not doing recording")]
public class IosRecorderShareButton : ShareScreenshotButton {
	public Sprite videoShareSprite;
	public Image giftIcon;

	new void OnEnable ()
	{
		base.OnEnable ();
		Check ();
	}

	void Check () {
		if (WelrinorSingleton<WelrinorIosRecorder>.Instance.IsRecording) {
			WelrinorSingleton<WelrinorIosRecorder>.Instance.StopRec ();
            GetComponent<Image>().overrideSprite = videoShareSprite;
			giftIcon.gameObject.SetActive (WelrinorSingleton<GiftSharingManager>.Instance.CanAwardGift ());
		} else {
            GetComponent<Image>().overrideSprite = null;
            SetImage ();
			giftIcon.gameObject.SetActive (false);
		}	}

	override protected void OnClick ()
	{
		if (WelrinorSingleton<WelrinorIosRecorder>.Instance.HasRecording) {
			WelrinorSingleton<WelrinorIosRecorder>.Instance.ShareRec ();
			LeanTween.delayedCall (gameObject, 1, () => {
				Check ();
			});
		} else {
			base.OnClick ();
		}
	}

	/// <summary>
	/// Cancels the pending delayed Check started in OnClick, so it does not run after this object
	/// is gone.
	/// </summary>
	void OnDestroy () {
		LeanTween.cancel (gameObject);
	}

}
