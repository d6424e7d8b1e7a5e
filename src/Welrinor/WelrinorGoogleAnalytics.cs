/*
 * Tags each player with a persistent id and sends events, purchases, item sales, campaign sources
 * and error logs as hits through the Stan's Assets Google Analytics client. Initialize resolves
 * the user id in a coroutine (the saved one first, otherwise an advertising-based identifier) and
 * then sends campaign data. Sending campaign data is the only step that clears BlockAll. While
 * BlockAll is set, raw payloads passed to Send are queued. The first time a user id is saved for a
 * new client id, device info is sent once. Every typed hit goes through SetCustomHitDimensions, so
 * session count, level and config version travel with it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using SA.Analytics.Google;
using System.Diagnostics;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;
using SA.Common.Pattern;
using CodeStage.AntiCheat.ObscuredTypes;
using Welrinor.Dalmelix.API;

namespace Welrinor {

	public class WelrinorGoogleAnalytics : WelrinorSingleton<WelrinorGoogleAnalytics> {
	
		public static WelrinorGoogleAnalytics Client { 
			get {
				return Instance;
			}
		}

		public string UserId { get; private set; }

		const string PP_KEY_USER_ID = "AnalyticsUserId";

		const string AppVersionKey = "Version";

		const string PP_KEY_CLIENT_ID = "WelrinorGoogleAnalytics.PP_KEY_LAST_SAVED_CLIENT_ID";

		/// <summary>
		/// While true, Send queues payloads instead of sending them. Initialize sets it from
		/// IsNewFreshUser(100), and only SendCampaignData sets it back to false.
		/// </summary>
		public bool BlockAll = false;

		Queue<string> blockedQueue = new Queue<string>();
		
		void Start() {
			// Removing before adding keeps HandleLog registered at most once on Unity's log
			// callback.
			Application.logMessageReceived -= HandleLog;
			Application.logMessageReceived += HandleLog;
		}

		void OnDestroy() {
			Application.logMessageReceived -= HandleLog;
		}
		
		/// <summary>
		/// Clears UserId and checks for an app update before restarting the id coroutine, so any
		/// cached level settings are dropped before hits go out.
		/// </summary>
		public void Initialize() {
			BlockAll = LocalAnalytics.Instance.IsNewFreshUser(100);
				
			UserId = string.Empty;
			UpdateGAVersionAndName();
			StopAllCoroutines();
			StartCoroutine(WaitForAdvId());
		}
		
		protected override void RefreshPause() {
			base.RefreshPause();
			// A continued session keeps its id and blocking state; otherwise the whole setup runs
			// again on resume.
			if (!LocalAnalytics.Instance.IsContinuedSession) {
				Initialize();
			}
		}
			
		IEnumerator WaitForAdvId() {
			// A saved id always wins, so the player keeps the same id across launches.
			if (PlayerPrefs.HasKey(PP_KEY_USER_ID)) {
				SaveUserId(PlayerPrefs.GetString(PP_KEY_USER_ID));
			} else {
				float start = Time.realtimeSinceStartup;
				// Waits for the advertising id for at most 7 seconds of real time, which ignores
				// timeScale. After that it takes whatever GetIdentifier returns, even if no
				// advertising id has arrived.
				while (!WelrinorIdentifiers.Instance.HasAdvId && Time.realtimeSinceStartup - start < 7) {
					yield return null;
				}
				SaveUserId(WelrinorIdentifiers.Instance.GetIdentifier());
			}
			if (BlockAll) {
				// New players get a further 10-second hold before campaign data is sent and
				// blocking ends.
				yield return new WaitForSeconds(10);
			}
			SendCampaignData();
		}

		void SaveUserId(string id) {
			// An empty id only logs an error. The client keeps no user id, nothing is saved, and
			// no system info is sent.
			if (!string.IsNullOrEmpty(id)) {
				UserId = id;
				Manager.Client.SetUserId(id);
				PlayerPrefs.SetString(PP_KEY_USER_ID, id);
				SubmitOneTimeSystemInfo();
			} else {
				WelrinorLog.Error("User id is null");
			}
		}

		/// <summary>
		/// Anything queued is sent right after the current payload, so queued items reach the
		/// service after the newer one.
		/// </summary>
		public void Send(string stringData) {
			if (BlockAll) {
				blockedQueue.Enqueue(stringData);
			} else {
				Manager.Send(stringData);
				while (blockedQueue.Count > 0) {
					Manager.Send(blockedQueue.Dequeue());
				}
			}
		}
	
		/// <summary>
		/// Builds a screen-view hit and sends it after clearing BlockAll. Payloads already in the
		/// queue wait until the next Send call.
		/// </summary>
		public	 void SendCampaignData() {
			Manager.Client.CreateScreenViewHit(true);
	
			// Campaign data from the last device fetch takes priority. The manager's own source is
			// used only when that fetch has no source. Name and medium are set only when a source
			// was set.
			if (DalmelixAPIUserDeviceManager.HasInstance && DalmelixAPIUserDeviceManager.Instance.lastFetchDevice != null && SetCampaignSource(DalmelixAPIUserDeviceManager.Instance.lastFetchDevice.CBCampSource)) {
				SetCampaignName(DalmelixAPIUserDeviceManager.Instance.lastFetchDevice.CBCampName);
				SetCampaignMedium(DalmelixAPIUserDeviceManager.Instance.lastFetchDevice.CBFromAppName);
			} else if (SetCampaignSource(Manager.Instance.CampaignSource)) {
				SetCampaignName(Manager.Instance.CampaignName);
				SetCampaignMedium(Manager.Instance.CampaignContent);
			}
			BlockAll = false;
			Manager.Client.Send();
		}

		bool SetCampaignSource(string source) {
			if (!string.IsNullOrEmpty(source)) {
				Manager.Client.SetCampaignSource(source);
				return true;
			}
			return false;
		}

		void SetCampaignName(string name) {
			if (!string.IsNullOrEmpty(name)) {
				Manager.Client.SetCampaignName(name);
			}
		}

		void SetCampaignMedium(string medium) {
			if (!string.IsNullOrEmpty(medium)) {
				Manager.Client.SetCampaignMedium(medium);
			}
		}

		public void SetGAVersionEditor() {
		}
		
		void UpdateGAVersionAndName() {
			SetGAVersionEditor();
			
			// On a first install the stored value defaults to "0". Any real version then differs,
			// so AppUpdated and the cache deletion run on the first launch too.
			string previousVersion = PlayerPrefs.GetString(AppVersionKey, "0");
			string currentVersion = UniRate.Instance.applicationVersion;
			if (currentVersion != previousVersion) {
				PlayerPrefs.SetString(AppVersionKey, currentVersion);
				AppUpdated(previousVersion, currentVersion);
			}
		}

		void AppUpdated(string prevVersion, string currentVersion) {
			WelrinorLog.Warn("App Updated from : " + prevVersion + " to " + currentVersion);
			DeleteCache();
		}
		
		/// <summary>
		/// Drops the cached level configs, fires the last-fetch event and deletes the saved
		/// last-game pref. With reDownloadNow it also requests fresh level configs and user data at
		/// once.
		/// </summary>
		public void DeleteCache(bool reDownloadNow = false) {
			WelrinorLog.Warn("--- Delete Cache configs. ReDownloadNow: " + reDownloadNow);
			WelrinorSingleton<LevelsConfigDownloader>.Instance.DeleteCache();
			WelrinorSingleton<WelrinorEventManager>.Instance.NowEvent("DalmelixAPIDeviceManager.EVENT_LAST_FETCH_GAME");
			ObscuredPrefs.DeleteKey("DalmelixAPIDeviceManager.PP_KEY_LAST_GAME");
			if (reDownloadNow) {
				WelrinorSingleton<LevelsConfigDownloader>.Instance.DownloadNow();
				WelrinorSingleton<DalmelixAPIUserDeviceManager>.Instance.GetUserNow();
			}
		}
		
		public void SubmitOneTimeSystemInfo() {
			// Runs when no client id has been saved, or when the client id differs from the saved
			// one. Saving it at the end means each client id reports only once.
			if (!PlayerPrefs.HasKey(PP_KEY_CLIENT_ID) || Manager.Client.ClientID != PlayerPrefs.GetString(PP_KEY_CLIENT_ID)) {
				Manager.Client.CreateHit(HitType.Event);
				Manager.Client.SetScreenResolution(Screen.currentResolution.width, Screen.currentResolution.height);
				Manager.Client.SetViewportSize(Screen.width, Screen.height);
				Manager.Client.SetUserLanguage(Application.systemLanguage.ToString());
				string info = string.Format("Model={0}, Name={1},Type={2}, OS={3}, Processor={4}, Graphics={5}, Screen={6}, Language={7}",
											SystemInfo.deviceModel, SystemInfo.deviceName,
											SystemInfo.deviceType.ToString(), SystemInfo.operatingSystem, SystemInfo.processorCount,
											SystemInfo.graphicsDeviceVersion, Screen.currentResolution.ToString(), Application.systemLanguage.ToString());
				// useExistingHit makes SendEventHit reuse the hit built above, so the resolution,
				// viewport and language fields are kept.
				SendEventHit("SystemInfo", "Device", info, -1, null, null, null, true);
				WelrinorSingleton<GoalManager>.Instance.GameOpened();
				PlayerPrefs.SetString(PP_KEY_CLIENT_ID, Manager.Client.ClientID);
			}
		}

		/// <summary>
		/// A val of -1 means "no value", so -1 itself can never be sent. Label, title and path are
		/// cut to 300, 1000 and 1500 characters.
		/// </summary>
		public void SendEventHit(string category, string action, string label = "", int val = -1, string docTitle = null, string docPath = null, string screenName = null, bool useExistingHit = false) 
		{
			if (!useExistingHit) {
				Manager.Client.CreateHit(HitType.Event);
			}
			SetCustomHitDimensions();
			if (!string.IsNullOrEmpty(screenName)) {
				Manager.Client.SetScreenName(screenName);	
			}
			Manager.Client.SetEventCategory(category);
			Manager.Client.SetEventAction(action);
			if (!string.IsNullOrEmpty(label)) {
				Manager.Client.SetEventLabel(label.TruncateMaxLength(300));
			}
			if (val != -1) {
				Manager.Client.SetEventValue(val);
			}
			if (!string.IsNullOrEmpty(docTitle)) {
				Manager.Client.SetDocumentTitle(docTitle.TruncateMaxLength(1000));
			}
			if (!string.IsNullOrEmpty(docPath)) {
				// A relative path gets a leading slash, so "levels/3" is sent as "/levels/3".
				if (!docPath.StartsWith("/")) {
					docPath = "/" + docPath;
				}
				Manager.Client.SetDocumentPath(docPath.TruncateMaxLength(1500));
			}
			Manager.Client.Send();
		}
		
		public void SendTransactionHit(string id, string affiliation = "", string currencyCode = "", float revenue = 0, float shipping = 0, float tax = 0) 
		{
			// Beta builds zero the revenue. The revenue != 0 check below then leaves revenue out
			// of the hit entirely.
			if (WelrinorSingleton<AppInfoReader>.Instance.IsBetaVersion()) {
				revenue = 0;
			}
			Manager.Client.CreateHit(HitType.Transaction);
			SetCustomHitDimensions();
			Manager.Client.SetTransactionID(id);
			
			if (!string.IsNullOrEmpty(affiliation)) {
				Manager.Client.SetTransactionAffiliation(affiliation);
			}
			if (!string.IsNullOrEmpty(currencyCode)) {
				Manager.Client.SetCurrencyCode(currencyCode);
			}
			if (revenue != 0) {
				Manager.Client.SetTransactionRevenue(revenue);
			}
			if (shipping != 0) {
				Manager.Client.SetTransactionShipping(shipping);
			}
			if (tax != 0) {
				Manager.Client.SetTransactionTax(tax);
			}
			Manager.Client.Send();
		}
		
		public void SendItemHit(string transactionId, string name, string SKU, float price, int quantity = 1, string category = "", string currencyCode = "") 
		{
			// Beta builds still send the item, but with a price and quantity of 0.
			if (WelrinorSingleton<AppInfoReader>.Instance.IsBetaVersion()) {
				price = 0;
				quantity = 0;
			}
			Manager.Client.CreateHit(HitType.Item);
			SetCustomHitDimensions();
			Manager.Client.SetTransactionID(transactionId);
			Manager.Client.SetItemName(name);
			Manager.Client.SetItemCode(SKU);
			Manager.Client.SetItemPrice(price);
			Manager.Client.SetItemQuantity(quantity);
			if (!string.IsNullOrEmpty(category)) {
				Manager.Client.SetItemCategory(category);
			}
			if (!string.IsNullOrEmpty(currencyCode)) {
				Manager.Client.SetCurrencyCode(currencyCode);
			}
			Manager.Client.Send();
		}

		public void SendCustomDimensions() {
			Manager.Client.CreateScreenViewHit(true);
			SetCustomHitDimensions();
			Manager.Client.Send();
		}

		/// <summary>
		/// Reuses the client's last screen name and attaches the numbered custom dimensions. The
		/// optional ones are set only when non-empty; dimension 4 also needs a signed-in
		/// game-service player.
		/// </summary>
		public void SetCustomHitDimensions() {
			if (!string.IsNullOrEmpty(Manager.Client.LastScreenName)) {
				Manager.Client.SetScreenName(Manager.Client.LastScreenName);
			}
			// Zero-padded to five digits, so a session count of 42 becomes "00042". The config
			// version below uses three digits, so 3 becomes "003".
			Manager.Client.SetCustomDimension(7, LocalAnalytics.Instance.GetAppSessionCount().ToString("D5"));
			Manager.Client.SetCustomDimension(8, GetCurrentOrMaxLevel().ToLevelString());
			Manager.Client.SetCustomDimension(10, WelrinorSingleton<LevelsConfigDownloader>.Instance.levelConfigVersion.ToString("D3"));
			
			if (!string.IsNullOrEmpty(TextStrings.Instance.LanguageValue)) {
				Manager.Client.SetCustomDimension(6, TextStrings.Instance.LanguageValue);
			}
			if (!string.IsNullOrEmpty(WelrinorIdentifiers.Instance.WelrinorAdvertiserId)) {
				Manager.Client.SetCustomDimension(1, WelrinorIdentifiers.Instance.WelrinorAdvertiserId);
			}
			if (!string.IsNullOrEmpty(WelrinorIdentifiers.Instance.DeviceId)) {
				Manager.Client.SetCustomDimension(2, WelrinorIdentifiers.Instance.DeviceId);
			}
			if (!string.IsNullOrEmpty(Welrinor.Dalmelix.Dalmelix.Instance.UserId)) {
				Manager.Client.SetCustomDimension(3, Welrinor.Dalmelix.Dalmelix.Instance.UserId);
			}
			if (Singleton<UM_GameServiceManager>.HasInstance && Singleton<UM_GameServiceManager>.Instance.Player != null && !string.IsNullOrEmpty(Singleton<UM_GameServiceManager>.Instance.Player.PlayerId)) {
				Manager.Client.SetCustomDimension(4, Singleton<UM_GameServiceManager>.Instance.Player.PlayerId);
			}
			if (Welrinor.Dalmelix.Dalmelix.HasInstance && !string.IsNullOrEmpty(Welrinor.Dalmelix.Dalmelix.Instance.UserId)) {
				Manager.Client.SetCustomDimension(3, Welrinor.Dalmelix.Dalmelix.Instance.UserId);
			}
		}

		public int GetMaxLevel() {
			return UnlockManager.Instance.MaxLevelUnlocked;
		}


		/// <summary>
		/// Falls back to the highest unlocked level when no level is in progress. For example, a
		/// current level of 0 with a maximum of 12 gives 12.
		/// </summary>
		public int GetCurrentOrMaxLevel() {
			return GlobalData.GetCurrentLevel() > 0 ? GlobalData.GetCurrentLevel() : UnlockManager.Instance.MaxLevelUnlocked;
		}

		/// <summary>
		/// Turns Unity errors and exceptions into exception hits. It skips them when the device is
		/// offline, when there is no client, when the message is empty, or when the message starts
		/// with one of the listed prefixes.
		/// </summary>
		void HandleLog(string logString, string stackTrace, LogType type) {
			if (type == LogType.Exception || type == LogType.Error) {
				if (!WelrinorSingleton<WelrinorReachability>.Instance.IsReachable || Manager.Client == null || string.IsNullOrEmpty(logString)) {
					return;
				}
				if (logString.StartsWith("Coroutine couldn't be started because the the game object") || logString.StartsWith("[EGL]") || logString.StartsWith("EGL")) {
					return;
				}
				stackTrace = stackTrace.Trim();
				// If Unity passes no trace, it tries each trace source in turn until one gives
				// text.
				if (string.IsNullOrEmpty(stackTrace)) {
					stackTrace = StackTraceUtility.ExtractStackTrace();
				}
				if (string.IsNullOrEmpty(stackTrace)) {
					stackTrace = new StackTrace().ToString();
				}		
				if (string.IsNullOrEmpty(stackTrace)) {
					stackTrace = Environment.StackTrace;
				}
				
				// Caps the trace at 1000 characters before it goes into the document title.
				if (stackTrace.Length > 1000) {
					stackTrace = stackTrace.Substring(0, 1000);
				}
				
				Manager.Client.CreateHit(HitType.Exception);
			
				Manager.Client.SetExceptionDescription(logString);
				Manager.Client.SetScreenName(SceneManager.GetActiveScene().name, true);
				Manager.Client.SetDocumentTitle(stackTrace);
			
				// Only exceptions are marked fatal; logged errors go out as non-fatal.
				Manager.Client.SetIsFatalException(type == LogType.Exception);
			
				Manager.Client.Send();
			}
		}
	}
}
