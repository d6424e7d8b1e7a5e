/*
 * The ids that name this player's device to the backend and analytics. DeviceId is Unity's device
 * identifier; on iPhone that is the vendor id, on Android it stands for the Android id.
 * AdvertiserId is the store's advertising id, which only a phone build receives.
 * WelrinorAdvertiserId is the id the game reports: the advertising id when one is known, else an
 * id made once on this install and kept in PlayerPrefs, so HasAdvId holds after Initialize on any
 * platform. UserLocale is taken from the system culture.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Welrinor {
	public class WelrinorIdentifiers : WelrinorSingleton<WelrinorIdentifiers> {
		private const string PP_KEY_OWN_ADV_ID = "WelrinorIdentifiers.OwnAdvId";

		public class Locale {
			public string CountryCode;
			public string CountryName;
			public string LanguageCode;
			public string LangageName;
		}

		public string DeviceId { get; private set; }
		public string AdvertiserId { get; private set; }
		public string WelrinorAdvertiserId { get; private set; }
		public string AndroidId { get; private set; }
		public string IosVendorId { get; private set; }
		public Locale UserLocale { get; private set; }

		public bool HasAdvId {
			get {
				return !string.IsNullOrEmpty(WelrinorAdvertiserId);
			}
		}

		/// <summary>
		/// Safe to call again: later calls keep the ids already known.
		/// </summary>
		public void Initialize() {
			if (DeviceId != null) {
				return;
			}
			DeviceId = SystemInfo.deviceUniqueIdentifier;
			if (Application.platform == RuntimePlatform.Android) {
				AndroidId = DeviceId;
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				IosVendorId = DeviceId;
			}
			UserLocale = ReadLocale();

#if (UNITY_ANDROID || UNITY_IOS) && !UNITY_EDITOR
			if (!Application.RequestAdvertisingIdentifierAsync(AdvertisingIdReceived)) {
				AdvertisingIdReceived(null, false, "not supported");
			}
#else
			AdvertisingIdReceived(null, false, "no advertising id outside a phone build");
#endif
		}

		/// <summary>
		/// An empty or all-zero id (tracking limited) counts as none, and the install's own id is
		/// used instead.
		/// </summary>
		void AdvertisingIdReceived(string advertisingId, bool trackingEnabled, string error) {
			if (!string.IsNullOrEmpty(advertisingId) && advertisingId.Trim('0', '-').Length > 0) {
				AdvertiserId = advertisingId;
				WelrinorAdvertiserId = advertisingId;
				return;
			}
			WelrinorLog.Info("WelrinorIdentifiers: no advertising id (" + error + "), using the install id");
			if (!PlayerPrefs.HasKey(PP_KEY_OWN_ADV_ID)) {
				PlayerPrefs.SetString(PP_KEY_OWN_ADV_ID, Guid.NewGuid().ToString());
				PlayerPrefs.Save();
			}
			WelrinorAdvertiserId = PlayerPrefs.GetString(PP_KEY_OWN_ADV_ID);
		}

		public string GetIdentifier() {
			return HasAdvId ? WelrinorAdvertiserId : DeviceId;
		}

		static Locale ReadLocale() {
			CultureInfo culture = CultureInfo.CurrentCulture;
			if (string.IsNullOrEmpty(culture.Name)) {
				return null;
			}
			Locale locale = new Locale();
			locale.LanguageCode = culture.TwoLetterISOLanguageName;
			locale.LangageName = culture.IsNeutralCulture ? culture.EnglishName : culture.Parent.EnglishName;
			try {
				RegionInfo region = new RegionInfo(culture.Name);
				locale.CountryCode = region.TwoLetterISORegionName;
				locale.CountryName = region.EnglishName;
			} catch (ArgumentException) {
				// A neutral culture such as "en" names no country.
			}
			return locale;
		}
	}
}
