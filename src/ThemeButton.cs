/*
 * On click, logs an analytics event and opens the theme screen on its character tab.
 */
using UnityEngine;
using Welrinor;

public class ThemeButton : CancelAutoPlayButton { 
	override protected void OnClick() {
		base.OnClick();
		WelrinorGoogleAnalytics.Instance.SendEventHit("Button", "MapButtonClicked", "MapTheme");
		WelrinorSingletonSafe<ThemeUI>.Instance.Show();
	}
}
