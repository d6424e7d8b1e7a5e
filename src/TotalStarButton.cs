/*
 * On click, builds a string of stars earned over stars possible, at three per level. It opens the
 * leaderboard popup and a dialog that quotes this string, then closes the leaderboard plane when
 * the dialog closes.
 */
using Welrinor;

using UnityEngine;
using rowIds = Google2u.Localization.rowIds;

public class TotalStarButton : WelrinorButtonInteractable {
	public TotalStarsCounter counter;
	
	override protected void OnClick() {
		base.OnClick();

        // Example: 45 stars and 20 levels give "45/60".
        string starValText = counter.totalStars + "/" + (3 * counter.totalLevels);

        // For right-to-left text the number is reversed before the rich-text tags are added and
        // the whole string is reversed again afterwards. This leaves the number in its original
        // character order.
        if (TextStrings.IsRTL)
            starValText = starValText.Reverse();

        starValText = string.Format("\n<size=56><color=#CE0F0FFF>{0}</color></size>\n", starValText);

        if (TextStrings.IsRTL)
            starValText = starValText.Reverse();

        WelrinorSingletonSafe<PopupCanvas>.Instance.Show(PopupCanvas.PopupType.DALMELIX_LEADERBOARD, "TotalStarButton", WelrinorPivot.None, WelrinorDialogLayer.PauseMenuNext);
        WelrinorSingletonSafe<WelrinorDialog>.Instance.Show(string.Format(TextStrings.Get(rowIds.ID_EARNED_STARS_TEXT), starValText) + TextStrings.Get(rowIds.ID_EARNED_STARS_TEXT_NEW), 
            TextStrings.Get(rowIds.ID_EARNED_STARS), null, true, WelrinorSingletonSafe<SpriteLoader>.Instance.iconStarPopUp, TweenMe.ShowEffect.Scale0to1, WelrinorPivot.None, "earn star2").Closed += delegate(string res) {
            if (WelrinorSingletonSafe<PopupCanvas>.HasInstance)
                WelrinorSingletonSafe<PopupCanvas>.Instance.dalmelixLeaderboardPlane.CloseDisable();
        };
	}
}
