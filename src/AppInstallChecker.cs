/*
 * Finds which promoted apps from the downloaded config are not installed and picks one of them at
 * random, by weight. Update walks toPromote each frame and starts at most one install check at a
 * time. On Android the answer comes back through OnPackageCheckResult; on iOS and other platforms
 * the status is set at once. When no app is left in NONE status, AllChecked stops the walk, and
 * the next app is chosen and its images prefetched. A config update clears AllChecked so the walk
 * starts again. View counts per URL live in obscured prefs: Save writes them and Initialize
 * reloads them on pause refresh.
 */
using Welrinor;
using SA.Common.Models;
using SA.IOSNative.System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class AppInstallChecker : WelrinorSingleton<AppInstallChecker> {
	string PP_KEY = "AppInstallChecker.ViewCount";
	/// <summary>
	/// View counts keyed by image URL. GetLowestViewed uses them to rotate through an app's images.
	/// </summary>
	Dictionary<string, int> viewCount = new Dictionary<string, int>();

	public bool AllChecked = false;
	private List<PromoApp> EMPTY_LIST = new List<PromoApp>();
	PromoApp toPromoteNext = null;

	public void Initialize () {
		// The result is null when nothing usable is stored, hence the fallback below.
		viewCount = WelrinorJsonConvert.DeserializeObscuredPrefs<Dictionary<string, int>>(PP_KEY);

		if (viewCount == null) {
			viewCount = new Dictionary<string, int>();
		}
	}

	int GetViewCount (string url) {
		if (viewCount.ContainsKey(url)) {
			return viewCount[url];
		}
		return 0;
	}

	/// <summary>
	/// Returns the first URL with the smallest count, because a later URL replaces the current pick
	/// only when its count is strictly lower. With counts a=2, b=0, c=0 it returns b. A null or
	/// empty list gives null.
	/// </summary>
	public string GetLowestViewed (List<string> urls) {
		if (urls == null || urls.Count == 0) {
			return null;
		}

		string lowestUrl = urls[0];
		foreach (var item in urls) {
			if (GetViewCount(lowestUrl) > GetViewCount(item)) {
				lowestUrl = item;
			}
		}
		return lowestUrl;
	}

	/// <summary>
	/// The count changes only in memory until Save runs. Clearing toPromoteNext makes the next
	/// GetAppToPromote draw a new app.
	/// </summary>
	public void Viewed (string url) {
		if (!viewCount.ContainsKey(url)) {
			viewCount[url] = 0;
		}
		viewCount[url]++;
		toPromoteNext = null;
	}

	public string GetUrl (PromoApp app) {
		return GetLowestViewed(app.iconUrls);
	}

	/// <summary>
	/// Never null: falls back to a shared empty list when there is no config or the config has no
	/// toPromote list.
	/// </summary>
	public List<PromoApp> toPromote {
		get {
			if (ConfigDownloader.HasInstance && ConfigDownloader.Instance.config != null && ConfigDownloader.Instance.config.toPromote != null) {
				return ConfigDownloader.Instance.config.toPromote;
			}
			return EMPTY_LIST;
		}
	}

	protected override void Save() {
		base.Save();
		ObscuredPrefs.SetString(PP_KEY, WelrinorJsonConvert.Serialize(viewCount));
	}
	protected override void RefreshPause() {
		base.RefreshPause();

		Initialize();
    }

	/// <summary>
	/// Stores a copy whose image paths are prefixed with the config's PromoAppDir, so canPromote
	/// holds full URLs.
	/// </summary>
	void AddtoCanPromote (PromoApp orig) {
		canPromote.Add(new PromoApp(orig, ConfigDownloader.Instance.config.PromoAppDir));
	}

    /// <summary>
    /// Compares iosId and package rather than references, because canPromote holds copies of the
    /// config entries.
    /// </summary>
    bool CanPromoteContains (PromoApp orig) {
        foreach (var item in canPromote) {
			if (item.iosId == orig.iosId && item.package == orig.package) {
				return true;
			}
		}
		return false;
    }

	/// <summary>
	/// A destroyed component compares equal to null in Unity, so a late callback is dropped.
	/// Clearing isChecking lets Update start the next check.
	/// </summary>
	void OnPackageCheckResult(AN_PackageCheckResult result) { 
		if (this == null) {
			return;
		}
		UpdateStatusAndroid(result.packageName, result.IsSucceeded);
		isChecking = false;
	}

	/// <summary>
	/// Sets the status on the first config app whose platform package matches. A package that
	/// matches no app is only logged.
	/// </summary>
	private void UpdateStatusAndroid (string packageName, bool isInstalled) {
		foreach (var item in toPromote) {
			if (GetPackage(item) == packageName) {
				item.status = isInstalled ? PromoApp.Status.INSTALLED : PromoApp.Status.NOT_INSTALLED;
				return;
			}
        }
        WelrinorLog.Error("Package not found: " + packageName);
    }

	private string GetPackage (PromoApp p) {
		if (WelrinorLibSetting.IsAmazon()) {
			return p.amazonPackage;
        }
        return p.package;
    }

    bool IsValidApp(PromoApp p) {
        if (p == null) {
            return false;
        }
        return !string.IsNullOrEmpty(GetPackage(p));
    }

	/// <summary>
	/// Each app still in NONE status triggers Check, and the frame ends there, so at most one check
	/// starts per frame. While an Android check is pending, Check returns at once and the same app
	/// is retried on the next frame. The loop only runs to the end when no valid app is in NONE
	/// status.
	/// </summary>
	void Update () {
		if (AllChecked || toPromote == null) {
			return;
		}

        foreach (var item in toPromote) {
            if (!IsValidApp(item)) {
                continue;
            }

            // Only NOT_INSTALLED apps enter canPromote, once each; INSTALLED apps are passed over.
            if (item.status == PromoApp.Status.NOT_INSTALLED && !CanPromoteContains(item)) {
				AddtoCanPromote(item);				
			} else if (item.status == PromoApp.Status.NONE) {
				Check(item);
				return;
            }
        }
        
        AllChecked = true;
		// Fills toPromoteNext unless an app is already chosen, which also prefetches its images.
		GetAppToPromote();
	}

	void Start () {
		ConfigDownloader.ConfigUpdated -= UpdatePromoApps;
		ConfigDownloader.ConfigUpdated += UpdatePromoApps;

		AndroidNativeUtility.OnPackageCheckResult -= OnPackageCheckResult;
		AndroidNativeUtility.OnPackageCheckResult += OnPackageCheckResult;
		WelrinorLog.Info("Initialize: " + AndroidNativeUtility.Instance.name);
	}

	protected override void AppIsQuiting() {
		base.AppIsQuiting();
		
		ConfigDownloader.ConfigUpdated -= UpdatePromoApps;		
		AndroidNativeUtility.OnPackageCheckResult -= OnPackageCheckResult;
	}

	public void UpdatePromoApps () {
		AllChecked = false;
    }
    public List<PromoApp> canPromote = new List<PromoApp>();
    public PromoApp GetAppToPromote () {
		if (toPromoteNext == null) {
			toPromoteNext = CalculateNextAppToPromote();
        }

        return toPromoteNext;
	}

	/// <summary>
	/// Weighted pick. A random value is drawn from 0 to total-1, and each weight is subtracted
	/// until the value goes negative. For weights 3 and 1 the total is 4: a draw of 2 becomes -1 on
	/// the first app, while a draw of 3 becomes 0 and then -1, which picks the second. If every
	/// weight is 0 the draw is 0, the value never goes negative, and the uniform pick below is
	/// used.
	/// </summary>
	PromoApp CalculateNextAppToPromote () {
		if (canPromote == null || canPromote.Count == 0) {
			return null;
		}

		int totalWeightage = 0;
		foreach (var item in canPromote) {
			totalWeightage += item.weightage;
		}

		int random = UnityEngine.Random.Range(0, totalWeightage);
		foreach (var item in canPromote) {
			random -= item.weightage;
			if (random < 0) {
				return CacheApp(item);
			}
		}
		return CacheApp(WelrinorRandom.pickRandom(canPromote));
	}

	/// <summary>
	/// Downloads the least-viewed icon and interstitial image only to warm the cache; CacheOnly
	/// discards the texture.
	/// </summary>
	PromoApp CacheApp (PromoApp app) {		
		if (app != null) {
			Welrinor.WelrinorSingleton<DownloadImage>.Instance.Download(GetLowestViewed(app.iconUrls), CacheOnly);
			Welrinor.WelrinorSingleton<DownloadImage>.Instance.Download(GetLowestViewed(app.interstitialUrls), CacheOnly);
		}
		return app;
	}

	void CacheOnly (Texture2D dummy) {
	}

	bool isChecking;
	/// <summary>
	/// On Android the result arrives later through OnPackageCheckResult, and the status stays NONE
	/// until then. If the package is empty or no native helper exists, nothing changes and Update
	/// calls Check again on the next frame.
	/// </summary>
	void Check (PromoApp app) {
		if (isChecking || app == null) {
			return;
		}
		if (Application.platform == RuntimePlatform.Android) {
            string package = GetPackage(app);
            // A package equal to Communicator.PACKAGE is marked installed at once, so it never
            // enters canPromote.
            if (package == Communicator.PACKAGE) {
				app.status = PromoApp.Status.INSTALLED;
				return;
			}

            if (!string.IsNullOrEmpty(package) && AndroidNativeUtility.HasInstance) {
				Debug.Log("CheckIsPackageInstalled: " + package);
				isChecking = true;
				AndroidNativeUtility.Instance.CheckIsPackageInstalled(package);
			}
		}
        else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            if (app.iosId == "YOUR_IOS_APP_ID") {
                app.status = PromoApp.Status.INSTALLED;
                return;
			}

			if (!string.IsNullOrEmpty(app.iosUrl)) {
				// An app counts as installed when its URL can be opened.
				app.status = SharedApplication.CheckUrl(app.iosUrl) ? PromoApp.Status.INSTALLED : PromoApp.Status.NOT_INSTALLED;
			} else {
				app.status = PromoApp.Status.NOT_INSTALLED;
			}
        }
        else {
			// Other platforms, the editor among them, treat every app as not installed.
			app.status = PromoApp.Status.NOT_INSTALLED;
        }
	}
}
