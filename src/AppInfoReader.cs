/*
 * Checks the App Store listing for the running build and classifies the build as OLD, LATEST or
 * FUTURE. Initialize starts the lookup only when the PP_KEY event is ready and UniRate has a
 * version other than empty or "0". RefreshPause calls Initialize on each fresh start, but not on a
 * continued session. The coroutine fetches the iTunes service text and compares the two versions
 * with System.Version. An older build triggers the update dialog, and any successful comparison
 * re-arms the event for 12 hours.
 */
using System;
using System.Collections;
using Welrinor;
using UnityEngine;

public class AppInfoReader : WelrinorSingleton<AppInfoReader>
{
	public enum IosVersion
	{
		NONE = 0,
		OLD,
		LATEST,
		FUTURE,
	}
	/// <summary>
	/// Stays NONE until a lookup succeeds. It is reset to NONE at the start of each parse and on
	/// any exception.
	/// </summary>
	private IosVersion iosVersion;

	private const string PP_KEY = "AppInfoReader.ReadInfo";
	private const float REFRESH_HOURS = 12f;
	private const string IOS_UPDATE_URL_FORMAT = "itms-apps://itunes.apple.com/app/id{0}?mt=8";
	public void Initialize()
	{
		Debug.Log("IOSNativeUtility.IsRunningTestFlightBeta = " + IOSNativeUtility.IsRunningTestFlightBeta);

		// Passing true makes a never-registered key count as ready, so the first launch always
		// checks.
		if (WelrinorEventManager.Instance.IsReady(PP_KEY, true)
		    && !string.IsNullOrEmpty(UniRate.Instance.applicationVersion)
		    && UniRate.Instance.applicationVersion != "0")
		{
			StartCoroutine(ReadAppStoreInfo());
		}
	}

	protected override void RefreshPause()
	{
		base.RefreshPause();

		//every start of app, but not Continued Session
		if (!LocalAnalytics.Instance.IsContinuedSession)
		{
			Initialize();
		}
	}

	public IosVersion GetIosVersionType()
	{
		return iosVersion;
	}

	private void ShowUpdatePopup(string releaseNotes)
	{
		var i = IOSDialog.Create(TextStrings.Get(Google2u.Localization.rowIds.ID_UPDATE_AVAILABLE_TITLE),
                                 TextStrings.Get(Google2u.Localization.rowIds.ID_UPDATE_AVAILABLE_DESC) + " " + releaseNotes,
		                         TextStrings.Get(Google2u.Localization.rowIds.ID_UPDATE_NOW),
		                         TextStrings.Get(Google2u.Localization.rowIds.ID_UPDATE_LATER));
		// The right button opens the store, and every other result goes to UpdateLater.
		i.OnComplete += (res) => {
			if (res == IOSDialogResult.RightButton)
				RedirectToStore();
			else
				UpdateLater();
		};
	}

	private void RedirectToStore()
	{
		Application.OpenURL(string.Format(IOS_UPDATE_URL_FORMAT, "YOUR_APP_STORE_ID"));
	}

	private void UpdateLater()
	{
	}

	private IEnumerator ReadAppStoreInfo()
	{
		// Get meta description information
		WWW www = new WWW(UniRate.Instance.GetItunesServiceUrl());
		yield return www;

		UniRateAppInfo info = null;
		// On a network error or an empty body, info stays null. The event is then not re-armed, so
		// the next fresh start retries.
		if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
		{
			info = new UniRateAppInfo(www.text);
		}

		try
		{
			iosVersion = IosVersion.NONE;
			if (info != null && info.validAppInfo)
			{
				// A version string that System.Version cannot parse throws, and the catch below
				// sets NONE. For example, build "1.3.0" against store "1.2.9" gives CompareTo > 0,
				// which means FUTURE.
				var appBuildVersion = new System.Version(UniRate.Instance.applicationVersion);
				var appstoreAppVersion = new System.Version(info.version);

				WelrinorLog.Info("BuildV = " + appBuildVersion + " , appstoreVer = " + appstoreAppVersion);

				if (appBuildVersion.CompareTo(appstoreAppVersion) > 0)
				{
					WelrinorLog.Warn("Beta version = " + appBuildVersion + " , public ver= " + appstoreAppVersion);
					iosVersion = IosVersion.FUTURE;
				}
				else if (appBuildVersion.CompareTo(appstoreAppVersion) == 0)
				{
					iosVersion = IosVersion.LATEST;
				}
				else
				{
					iosVersion = IosVersion.OLD;
					ShowUpdatePopup(info.releaseNotes);
				}

				// Registers the key if it is missing, then sets nextHit to 12 hours from now.
				WelrinorSingleton<WelrinorEventManager>.Instance.ResetRegisterEventHours(PP_KEY, REFRESH_HOURS);
			}
		}
		catch (Exception)
		{
			iosVersion = IosVersion.NONE;
		}
	}

	public bool IsBetaVersion()
	{
		return false;
	}

	public bool IsFutureVersion()
	{
		return false;
	}
}
