/*
 * Holds everything reported when a device registers: advertiser and game ids, app and system
 * details, locale, store-account and social-login ids, and attribution campaigns. Initialize
 * gathers these from the shared singletons, platform managers and login plugins, and leaves a
 * field null whenever its source is missing or empty. HasNewDataToUpload compares a freshly filled
 * request with a stored one to decide whether anything new must be sent. RemoveDuplicates nulls
 * the fields that already match a stored record, so only changed values remain.
 */
using System;
using MiniJSON;
using UnityEngine;
using Newtonsoft.Json;

namespace Welrinor.Dalmelix.API
{
	public class RegisterDeviceRequest
	{
		public RegisterDeviceRequest ()
		{
		}
		public string AdvId { get; set; }
		public string GameId{ get; set; }
		public string OrigAdvId { get; set; }
		public string AppVersion { get; set; }
		public string DeviceId { get; set; }
		public string Platform { get; set; }
		public string SysDetails { get; set; }
		public string SysLang { get; set; }
		public string Resolution { get; set; }
		public string Language { get; set; }
		public string Country { get; set; }
		public long Tier { get; set; }
		//android specific
		public string AndroidId { get; set; }
		public string GoogId { get; set; }
		public string GoogName { get; set; }
		public string GoogEmail { get; set; }
		public string GoogAccounts { get; set; }

		//ios specific
		public string GCId { get; set; }
		public string GCName { get; set; }
		public string GCAlias { get; set; }
		public string IosDeviceId { get; set; }

		//facebook
		public string FbId { get; set; }
		public string FbName { get; set; }
		public string FbEmail { get; set; }
		public string FbAgeRange { get; set; }
		//twitter
		public string TwitterId { get; set; }
		public string TwitterScreenName{ get; set; }

		//attribution
		public string AFCampSource{ get; set; }
		public string AFCampName{ get; set; }
		public string AFFromAppName{ get; set; }
		/// <summary>
		/// DalmelixUserId is grouped with attribution, but Initialize fills it from the Dalmelix
		/// singleton rather than from an attribution source.
		/// </summary>
		public string DalmelixUserId { get; set; }

		//attribution: chartboost
		public string CBCampSource{ get; set; }
		public string CBCampName{ get; set; }
		public string CBFromAppName{ get; set; }

		//attribution: Google Analytics
		public string GAClientId { get; set; }
		public string GAUserId { get; set; }
		public string GACampSource{ get; set; }
		public string GACampName{ get; set; }
		public string GAFromAppName{ get; set; }

		/// <summary>
		/// Nulls each listed field whose value equals the one in exist, using ordinal string
		/// equality; two nulls match and stay null. Example: AppVersion "1.2" in both becomes null,
		/// while "1.3" against "1.2" is kept. AdvId, GameId, Tier, and the chartboost and Google
		/// Analytics fields are not compared and always survive.
		/// </summary>
		public void RemoveDuplicates(RegisterDeviceRequest exist) {
			// A null exist leaves every field unchanged.
			if (this == null || exist == null) {
				return;
			}
			if (this.AppVersion == exist.AppVersion) {
				this.AppVersion = null;
			}
			if (this.DeviceId == exist.DeviceId) {
				this.DeviceId = null;
			}
            if (this.OrigAdvId == exist.OrigAdvId)
            {
                this.OrigAdvId = null;
            }
			if (this.Platform == exist.Platform) {
				this.Platform = null;
			}
			if (this.SysDetails == exist.SysDetails) {
				this.SysDetails = null;
			}

			if (this.SysLang == exist.SysLang) {
				this.SysLang = null;
			}
			if (this.Resolution == exist.Resolution) {
				this.Resolution = null;
			}
			if (this.Language == exist.Language) {
				this.Language = null;
			}
			if (this.Country == exist.Country) {
				this.Country = null;
			}
			if (this.AndroidId == exist.AndroidId) {
				this.AndroidId = null;
			}
			if (this.GoogId == exist.GoogId) {
				this.GoogId = null;
			}
			if (this.GoogEmail == exist.GoogEmail) {
				this.GoogEmail = null;
			}
			if (this.GoogName == exist.GoogName) {
				this.GoogName = null;
			}
			if (this.GoogAccounts == exist.GoogAccounts) {
				this.GoogAccounts = null;
			}
			if (this.GCId == exist.GCId) {
				this.GCId = null;
			}
			if (this.GCName == exist.GCName) {
				this.GCName = null;
			}
			if (this.GCAlias == exist.GCAlias) {
				this.GCAlias = null;
			}
			if (this.IosDeviceId == exist.IosDeviceId) {
				this.IosDeviceId = null;
			}

			if (this.FbId == exist.FbId) {
				this.FbId = null;
			}
			if (this.FbName == exist.FbName) {
				this.FbName = null;
			}
			if (this.FbEmail == exist.FbEmail) {
				this.FbEmail = null;
			}
			if (this.FbAgeRange == exist.FbAgeRange) {
				this.FbAgeRange = null;
			}
			if (this.TwitterId == exist.TwitterId) {
				this.TwitterId = null;
			}
			if (this.TwitterScreenName == exist.TwitterScreenName) {
				this.TwitterScreenName = null;
			}
			//attribution
			if (this.AFCampSource == exist.AFCampSource) {
				this.AFCampSource = null;
			}
			if (this.AFCampName == exist.AFCampName) {
				this.AFCampName = null;
			}

			if (this.AFFromAppName == exist.AFFromAppName) {
				this.AFFromAppName = null;
			}
			if (this.DalmelixUserId == exist.DalmelixUserId) {
				this.DalmelixUserId = null;
			}
		}

		/// <summary>
		/// Fills the request from live state. Call it on a fresh instance, because fields whose
		/// source is empty are skipped rather than cleared and would keep older values.
		/// </summary>
		public void Initialize(){
            DalmelixAPI api = WelrinorSingleton<DalmelixAPI>.Instance;
			// AdvId takes WelrinorAdvertiserId and OrigAdvId takes AdvertiserId, both from the same
			// identifiers singleton.
			this.AdvId = WelrinorSingleton<WelrinorIdentifiers>.Instance.WelrinorAdvertiserId;
			this.GameId = api.DalmelixGameId;
			this.OrigAdvId = WelrinorSingleton<WelrinorIdentifiers>.Instance.AdvertiserId;
			// Falls back to "0" when UniRate reports no version, so AppVersion is never null after
			// Initialize.
			this.AppVersion = "0";
			if (!string.IsNullOrEmpty(UniRate.Instance.applicationVersion)) {
				this.AppVersion = UniRate.Instance.applicationVersion;
			}

			// DeviceId stays null when the identifiers singleton has none, unlike AppVersion,
			// which has a default.
			if (!string.IsNullOrEmpty(WelrinorSingleton<WelrinorIdentifiers>.Instance.DeviceId)) {
				this.DeviceId = WelrinorSingleton<WelrinorIdentifiers>.Instance.DeviceId;
			}
			// Starts from Unity's platform name, such as "Android". The Amazon checks then replace
			// it, and AmazonUnderground wins when both checks hold.
			this.Platform = Application.platform.ToString ();
			if(WelrinorLibSetting.IsAmazonRuntime()) {
				this.Platform = "Amazon";
				if(WelrinorLibSetting.IsAmazonUndergroundRuntime()) {
					this.Platform = "AmazonUnderground";
				}
			}
			// Builds one line such as "Model=X, Name=Y,Type=Handheld, OS=..., Processor=8,
			// Ram=3872MB", with the spacing exactly as in the format string.
			this.SysDetails = string.Format ("Model={0}, Name={1},Type={2}, OS={3}, Processor={4}, Ram={5}MB", SystemInfo.deviceModel, SystemInfo.deviceName, SystemInfo.deviceType, SystemInfo.operatingSystem, 
				SystemInfo.processorCount, SystemInfo.systemMemorySize);
			// SysLang is Unity's SystemLanguage enum name, such as "English", and does not depend
			// on the locale-based Language field.
			this.SysLang = Application.systemLanguage.ToString();
			this.Resolution = Screen.currentResolution.ToString();
            // Country and Language become "code:name" pairs, for example "US:United States" and
            // "en:English", and stay null when no locale is known.
            if (WelrinorSingleton<WelrinorIdentifiers>.Instance.UserLocale != null)
            {
                this.Country = WelrinorSingleton<WelrinorIdentifiers>.Instance.UserLocale.CountryCode+":"+ WelrinorSingleton<WelrinorIdentifiers>.Instance.UserLocale.CountryName;
                this.Language = WelrinorSingleton<WelrinorIdentifiers>.Instance.UserLocale.LanguageCode + ":" + WelrinorSingleton<WelrinorIdentifiers>.Instance.UserLocale.LangageName;
            }

			// Store-account ids are gathered only for the running platform: Google Play data on
			// Android, Game Center data and the device GUID on iPhone. Other platforms get
			// neither.
			if (Application.platform == RuntimePlatform.Android) {
				if(!string.IsNullOrEmpty(WelrinorSingleton<WelrinorIdentifiers>.Instance.AndroidId)) {
					this.AndroidId = WelrinorSingleton<WelrinorIdentifiers>.Instance.AndroidId;
				}
				// Each Google field is set only when the manager exists and the value is
				// non-empty, so a signed-out player leaves GoogId and GoogName null.
				if(GooglePlayManager.HasInstance) {
					if(!string.IsNullOrEmpty(GooglePlayManager.Instance.currentAccount)) {
						this.GoogEmail = GooglePlayManager.Instance.currentAccount;
					}
					if(!WelrinorStringLib.IsListNullOrEmpty(GooglePlayManager.Instance.deviceGoogleAccountList)) {
						// The account list is flattened into a single string by ToWelrinorString.
						this.GoogAccounts = WelrinorExtensions.ToWelrinorString(GooglePlayManager.Instance.deviceGoogleAccountList);
					}
					if (GooglePlayManager.Instance.player != null) {
						if(!string.IsNullOrEmpty(GooglePlayManager.Instance.player.playerId)) {
							this.GoogId = GooglePlayManager.Instance.player.playerId;
						}
						if(!string.IsNullOrEmpty(GooglePlayManager.Instance.player.name)) {
							this.GoogName = GooglePlayManager.Instance.player.name;
						}
					}
				}
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (GameCenterManager.Player != null)
                {
                    if (!string.IsNullOrEmpty(GameCenterManager.Player.Id))
                    {
                        this.GCId = GameCenterManager.Player.Id;
                    }
                    if (!string.IsNullOrEmpty(GameCenterManager.Player.DisplayName))
                    {
                        this.GCName = GameCenterManager.Player.DisplayName;
                    }
                    if (!string.IsNullOrEmpty(GameCenterManager.Player.Alias))
                    {
                        this.GCAlias = GameCenterManager.Player.Alias;
                    }
                }
                // Every link in the GUID chain is checked before Base64String is read, so a
                // missing device or GUID leaves IosDeviceId null.
                if (ISN_Device.CurrentDevice != null
                    && ISN_Device.CurrentDevice.GUID != null
                    && !string.IsNullOrEmpty(ISN_Device.CurrentDevice.GUID.Base64String))
                {
                    this.IosDeviceId = ISN_Device.CurrentDevice.GUID.Base64String;
                }
            }

			// Facebook fields are read only for a logged-in user whose profile data is loaded. The
			// Twitter block below follows the same rule, using IsAuthed.
			if (SPFacebook.HasInstance && SPFacebook.Instance.IsLoggedIn && SPFacebook.Instance.userInfo != null) {
				FB_UserInfo userInfo = SPFacebook.Instance.userInfo;
				if(!string.IsNullOrEmpty(userInfo.Id)) {
					this.FbId = userInfo.Id;
				}
				if(!string.IsNullOrEmpty(userInfo.Name)) {
					this.FbName = userInfo.Name;
				}
				if(!string.IsNullOrEmpty(userInfo.Email)) {
					this.FbEmail = userInfo.Email;
				}
				if(!string.IsNullOrEmpty(userInfo.AgeRange)) {
					this.FbAgeRange = userInfo.AgeRange;
				}
			}
			if (SPTwitter.HasInstance && SPTwitter.Instance.IsAuthed && SPTwitter.Instance.userInfo != null) {
				TwitterUserInfo userInfo = SPTwitter.Instance.userInfo;
				if(!string.IsNullOrEmpty(userInfo.id)) {
					this.TwitterId = userInfo.id;
				}
				if(!string.IsNullOrEmpty(userInfo.screen_name)) {
					this.TwitterScreenName = userInfo.screen_name;
				}
			}

			// Set only when the Dalmelix singleton exists and already has a non-empty user id.
			if (WelrinorSingleton<Dalmelix>.HasInstance && !string.IsNullOrEmpty (WelrinorSingleton<Dalmelix>.Instance.UserId)) {
				this.DalmelixUserId = WelrinorSingleton<Dalmelix>.Instance.UserId;
			}

			// Google Analytics
            SA.Analytics.Google.Manager gaManager = SA.Analytics.Google.Manager.Instance;
			// Google Analytics fields are read only when the manager instance exists; ClientId and
			// Client are read as static members of the manager.
			if(gaManager != null){
				if (!string.IsNullOrEmpty (SA.Analytics.Google.Manager.ClientId)) {
					this.GAClientId = SA.Analytics.Google.Manager.ClientId;
				}
                if (SA.Analytics.Google.Manager.Client != null && !string.IsNullOrEmpty (SA.Analytics.Google.Manager.Client.UserId)) {
                    this.GAUserId = SA.Analytics.Google.Manager.Client.UserId;
				}
				
                if (!string.IsNullOrEmpty(SA.Analytics.Google.Manager.Instance.CampaignSource))
                {
                    string compareString = SA.Analytics.Google.Manager.Instance.CampaignSource;
                    // The placeholder sources "(not%20set)", "(not set)" and "not set" count as no
                    // source and leave GACampSource null. CampaignName and CampaignContent get no
                    // such filter.
                    if (!(compareString == "(not%20set)" || compareString == "(not set)" || compareString == "not set"))
                    {
                        this.GACampSource = SA.Analytics.Google.Manager.Instance.CampaignSource;
                    }
                    
                }
                if (!string.IsNullOrEmpty(SA.Analytics.Google.Manager.Instance.CampaignName))
                {
                    this.GACampName = SA.Analytics.Google.Manager.Instance.CampaignName;
				}
                if (!string.IsNullOrEmpty(SA.Analytics.Google.Manager.Instance.CampaignContent))
                {
                    // CampaignContent is stored as GAFromAppName.
                    this.GAFromAppName = SA.Analytics.Google.Manager.Instance.CampaignContent;
                }
            }

		}

        /// <summary>
        /// Compact output by default; pass Formatting.Indented for readable output.
        /// </summary>
        public string ToJson( Formatting format = Formatting.None ) {
			return WelrinorJsonConvert.SerializeObjectIgnoreNull(this, format);
		}

		/// <summary>
		/// Returns true when old is null, or when any compared field differs from old and is
		/// non-empty here. A value that was cleared or became empty never counts. Example: Country
		/// "US:United States" against old "DE:Germany" gives true, but null against "DE:Germany"
		/// gives false. Twitter, chartboost and Tier fields are not compared.
		/// </summary>
		public bool HasNewDataToUpload( RegisterDeviceRequest old ) {
			// The null check on old runs first, so the later reads of old's fields never
			// dereference null.
			if (old == null || (this.AdvId != old.AdvId && !string.IsNullOrEmpty(this.AdvId))) {
				return true;
			}
			if (this.GameId != old.GameId && !string.IsNullOrEmpty(this.GameId)) {
				return true;
			}
            if (this.OrigAdvId != old.OrigAdvId && !string.IsNullOrEmpty(this.OrigAdvId))
            {
                return true;
            }
			// A change in any one of these app and system fields is enough, such as a new
			// AppVersion after an update.
			if ((this.AppVersion != old.AppVersion && !string.IsNullOrEmpty(this.AppVersion))
			    || (this.DeviceId != old.DeviceId && !string.IsNullOrEmpty(this.DeviceId))
				|| (this.Platform != old.Platform && !string.IsNullOrEmpty(this.Platform))
				|| (this.SysDetails != old.SysDetails && !string.IsNullOrEmpty(this.SysDetails))
				|| (this.SysLang != old.SysLang && !string.IsNullOrEmpty(this.SysLang))
				|| (this.Resolution != old.Resolution && !string.IsNullOrEmpty(this.Resolution))
				|| (this.Language != old.Language && !string.IsNullOrEmpty(this.Language))
				|| (this.Country != old.Country && !string.IsNullOrEmpty(this.Country))
				) {
				return true;
			}
			if (this.AndroidId != old.AndroidId && !string.IsNullOrEmpty(this.AndroidId)) {
				return true;
			}
			if (this.GoogId != old.GoogId && !string.IsNullOrEmpty(this.GoogId)) {
				return true;
			}
			if (this.GoogName != old.GoogName && !string.IsNullOrEmpty(this.GoogName)) {
				return true;
			}
			if (this.GoogEmail != old.GoogEmail && !string.IsNullOrEmpty(this.GoogEmail)) {
				return true;
			}
			if (this.GoogAccounts != old.GoogAccounts && !string.IsNullOrEmpty(this.GoogAccounts)) {
				return true;
			}

			if (this.GCId != old.GCId && !string.IsNullOrEmpty(this.GCId)) {
				return true;
			}
			if (this.GCName != old.GCName && !string.IsNullOrEmpty(this.GCName)) {
				return true;
			}
			if (this.GCAlias != old.GCAlias && !string.IsNullOrEmpty(this.GCAlias)) {
				return true;
			}
			if (this.IosDeviceId != old.IosDeviceId && !string.IsNullOrEmpty(this.IosDeviceId)) {
				return true;
			}
			
			if (this.FbId != old.FbId && !string.IsNullOrEmpty(this.FbId)) {
				return true;
			}
			if (this.FbName != old.FbName && !string.IsNullOrEmpty(this.FbName)) {
				return true;
			}
			
			if (this.FbEmail != old.FbEmail && !string.IsNullOrEmpty(this.FbEmail)) {
				return true;
			}
			
			if (this.FbAgeRange != old.FbAgeRange && !string.IsNullOrEmpty(this.FbAgeRange)) {
				return true;
			}
			if (this.AFCampSource != old.AFCampSource && !string.IsNullOrEmpty(this.AFCampSource)) {
				return true;
			}
			if (this.AFCampName != old.AFCampName && !string.IsNullOrEmpty(this.AFCampName)) {
				return true;
			}
			if (this.AFFromAppName != old.AFFromAppName && !string.IsNullOrEmpty(this.AFFromAppName)) {
				return true;
			}
			if (this.DalmelixUserId != old.DalmelixUserId && !string.IsNullOrEmpty(this.DalmelixUserId)) {
				return true;
			}
			if (this.GAClientId != old.GAClientId && !string.IsNullOrEmpty(this.GAClientId)) {
				return true;
			}
			if (this.GAUserId != old.GAUserId && !string.IsNullOrEmpty(this.GAUserId)) {
				return true;
			}
			if (this.GACampSource != old.GACampSource && !string.IsNullOrEmpty(this.GACampSource)) {
				return true;
			}
			if (this.GACampName != old.GACampName && !string.IsNullOrEmpty(this.GACampName)) {
				return true;
			}
			if (this.GAFromAppName != old.GAFromAppName && !string.IsNullOrEmpty(this.GAFromAppName)) {
				return true;
			}
			// Reaching this point means every compared field either matches old or is empty in
			// this request.
			return false;
		}

	}
}
