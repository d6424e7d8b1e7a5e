/*
 * Dates kept in ObscuredPrefs, the same way WelrinorPlayerPrefs keeps them in PlayerPrefs: the text
 * of DateTime.ToBinary under the key. A missing or unreadable key gives the default, MinValue
 * unless the caller passes another.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Welrinor {
	public static class WelrinorObscuredPrefs {
		public static bool HasKey(string key) {
			return ObscuredPrefs.HasKey(key);
		}

		public static DateTime GetDate(string key) {
			return GetDate(key, DateTime.MinValue);
		}

		public static DateTime GetDate(string key, DateTime defaultValue) {
			long binary;
			if (ObscuredPrefs.HasKey(key) && long.TryParse(ObscuredPrefs.GetString(key), out binary)) {
				return DateTime.FromBinary(binary);
			}
			return defaultValue;
		}

		public static void SetDate(string key, DateTime value) {
			ObscuredPrefs.SetString(key, value.ToBinary().ToString());
		}
	}
}
