/*
 * Opens the leaderboard popup when enabled, after an optional delay, and only once friends
 * permission is granted if showOnlyIfFBConnected is set. Login events run the check again, and
 * disabling cancels the pending delay and closes the popup.
 */
using UnityEngine;
using Welrinor;

public class ShowDalmelixLeaderboard : MonoBehaviour {
	public bool showOnlyIfFBConnected = false;
	public float addDelay = 0f;

	int? tweenId = null;

	void OnEnable()
	{
		FacebookManager.OnLogin -= Check;
		FacebookManager.OnLogin += Check;
		Check();
	}
	void Check()
	{
		if(!showOnlyIfFBConnected || FacebookManager.Instance.HasGrantedFriendsPermissions)
		{
			if(addDelay > 0)
			{
				// A pending delayed call is cancelled first so repeated checks never queue two
				// popups.
				if(tweenId.HasValue)
					LeanTween.cancel(tweenId.Value);
				tweenId = LeanTween.delayedCall(gameObject, addDelay, ShowNow).id;
			}
			else
			{
				ShowNow();
			}
		}
	}

	void ShowNow()
	{
		if(PopupCanvas.HasInstance)
			PopupCanvas.Instance.Show(PopupCanvas.PopupType.DALMELIX_LEADERBOARD, string.Empty, WelrinorPivot.None, 8);
	}

	void OnDisable()
	{
		FacebookManager.OnLogin -= Check;
		if(tweenId.HasValue)
			LeanTween.cancel(tweenId.Value);

		if(PopupCanvas.HasInstance)
			PopupCanvas.Instance.dalmelixLeaderboardPlane.Close();
	}
}
