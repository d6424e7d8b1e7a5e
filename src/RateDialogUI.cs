/*
 * Shows a rate-the-app prompt that offers a random coin amount and pays it only if the player
 * seems to have left for the store long enough. RateNow stamps exitTime, and OnApplicationPause
 * compares against that stamp on pause and on resume. The award path shows a dialog, adds the
 * coins two seconds later and hides the panel, while Later defers the prompt through UniRate.
 */
using UnityEngine;
using Welrinor;
using System;

public class RateDialogUI : MonoBehaviour {

	[SerializeField]
	PlaneTweener tweenObj;
	public WelrinorText text;
	public TMPro.TextMeshProUGUI rewardedCoinsText;
	public const int RATE_ME_DELAY = 10;
	int offeredCoins = 0;
	bool addCoinsOnAppResume = false;
	DateTime exitTime;

	public void LaterClicked()
	{
		UniRate.Instance.UniRateUserWantRemind();
		Hide();
	}

	public void Hide()
	{
		tweenObj.CloseDisable();
	}
	public void RateNow(){
		UniRate.Instance.UniRateUserWantToRate();
		exitTime = DateTime.UtcNow;
	}

	void OnEnable(){
		text.Set(Communicator.RateMeDialog());
		offeredCoins = AppConfig.GoldGiftRate.pickRandom();
		rewardedCoinsText.text = offeredCoins+"";
	}

	void AwardCoins()
	{
		WelrinorLog.Info("Awarding: " + offeredCoins);
		string count = string.Format("<size=60><color=#E52C2CFF>{0}</color></size>", offeredCoins);

		WelrinorDialog.Instance.Show(TextStrings.GetFmt(Google2u.Localization.rowIds.ID_ADDED_GOLD,count),
			TextStrings.Get(Google2u.Localization.rowIds.ID_THANK_YOU),
			new string[] { TextStrings.Get(Google2u.Localization.rowIds.ID_OK) }, true, null);
		LeanTween.delayedCall(2f, () => { AddingCoins(offeredCoins); });	
	}

	void OnDisable(){
		LeanTween.cancel(gameObject);
	}

	void AddingCoins(int offeredCoins){
		GiftManager.Instance.AddGems(offeredCoins, ReasonLabel.RateGift);
	}

	/// <summary>
	/// Worked example with RATE_ME_DELAY 10: rating at 0 s and pausing at 2 s (under 7) sets the
	/// flag. Resuming at 15 s then awards, while resuming at 8 s shows the fake-review toast and
	/// clears ratedThisVersion. If RateNow never ran, exitTime is the default DateTime, so the
	/// elapsed time is huge and no flag is set.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		

		if (offeredCoins == 0)
			return;
		
		if (pause)
		{
			if (DateTime.UtcNow.Subtract(exitTime).TotalSeconds < (RATE_ME_DELAY - 3))
			{	
				WelrinorLog.Dbg("game is paused by rate click button");
				addCoinsOnAppResume = true;
			}
			else
				addCoinsOnAppResume = false;
		}
		else
		{
			if (addCoinsOnAppResume)
			{	
				WelrinorLog.Dbg("game resume time  = " + DateTime.UtcNow.Subtract(exitTime).TotalSeconds);
				if (DateTime.UtcNow.Subtract(exitTime).TotalSeconds > RATE_ME_DELAY)
				{
					AwardCoins();
					UniRate.Instance.ratedThisVersion = true;
					Hide();
				}
				else
				{
					WelrinorLog.Warn("Faking for coins");
					WelrinorToast.Instance.Show(TextStrings.Get(Google2u.Localization.rowIds.ID_FAKE_REVIEW_TEXT), 8f);
					UniRate.Instance.ratedThisVersion = false;
				}
				WelrinorLog.Dbg("removing  addCoinsOnAppResume");
				addCoinsOnAppResume = false;
			}
		}	
	}
}
