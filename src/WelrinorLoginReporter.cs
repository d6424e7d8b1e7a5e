/*
 * Reports the first login on each network as a single analytics event per install, kept in a bool
 * pref per network name.
 */
using UnityEngine;
using Welrinor;

public class WelrinorLoginReporter : WelrinorSingleton<WelrinorLoginReporter> {

	const string PP_KEY_LOGIN_PRE = "WelrinorLoginReporter.Login";

	public void Initialize() {
		ReportLogin("Default");
	}

	/// <summary>
	/// The Facebook reward (one more life slot, 25 gems, full lives) is granted only on the first
	/// Facebook login.
	/// </summary>
	public void ReportFbLogin() {
		if (ReportLogin("Facebook")) {
			ItemManager.Instance.IncrementCapOfLife(1, true);
			ItemManager.Instance.AddGems(25, ReasonLabel.FBConnect);
			ItemManager.Instance.FullLife();
		}
	}

	public void ReportNativeLogin() {
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			ReportLogin("GameCenter");
		} else {
			ReportLogin("Google");
		}
	}

	bool ReportLogin(string network) {
		// The key joins the prefix and network name, for example
		// "WelrinorLoginReporter.LoginGoogle".
		string playerprefKey = PP_KEY_LOGIN_PRE + network;
		if (!WelrinorPlayerPrefs.GetBool(playerprefKey, false)) {
			WelrinorPlayerPrefs.SetBool(playerprefKey, true);
			WelrinorGoogleAnalytics.Instance.SendEventHit("Login", network);
			return true;
		}
		return false;
	}
}
