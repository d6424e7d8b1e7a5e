/*
 * PlayerPrefs for values Unity's PlayerPrefs cannot hold itself. A date is kept under its key as
 * the text of DateTime.ToBinary, which keeps its kind (UTC or local); a bool as the int 1 or 0.
 * A missing or unreadable key gives the default passed in.
 */
using System;
using UnityEngine;

namespace Welrinor {
	public static class WelrinorPlayerPrefs {
		public static DateTime GetDate(string key, DateTime defaultValue) {
			long binary;
			if (PlayerPrefs.HasKey(key) && long.TryParse(PlayerPrefs.GetString(key), out binary)) {
				return DateTime.FromBinary(binary);
			}
			return defaultValue;
		}

		public static void SetDate(string key, DateTime value) {
			PlayerPrefs.SetString(key, value.ToBinary().ToString());
		}

		public static bool GetBool(string key, bool defaultValue) {
			return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
		}

		public static void SetBool(string key, bool value) {
			PlayerPrefs.SetInt(key, value ? 1 : 0);
		}
	}
}
