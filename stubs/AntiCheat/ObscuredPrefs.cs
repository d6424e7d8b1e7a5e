// Stand-in for Anti-Cheat Toolkit's ObscuredPrefs (the game calls it in the
// CodeStage.AntiCheat.ObscuredTypes namespace): keeps each value in UnityEngine.PlayerPrefs under
// its own key, unencrypted. Bools are stored as int 1/0, longs as invariant strings.
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		public static bool HasKey(string key) => PlayerPrefs.HasKey(key);

		public static void DeleteKey(string key) => PlayerPrefs.DeleteKey(key);

		public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(key, defaultValue);

		public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);

		public static string GetString(string key, string defaultValue = "") =>
			PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : defaultValue;

		public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);

		public static bool GetBool(string key, bool defaultValue = false) =>
			PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;

		public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);

		public static long GetLong(string key, long defaultValue = 0)
		{
			long value;
			return long.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value)
				? value : defaultValue;
		}

		public static void SetLong(string key, long value) =>
			PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));
	}
}
