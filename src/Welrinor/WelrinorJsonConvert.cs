/*
 * JSON through Newtonsoft.Json. Every method catches its own failures: a serializer returns the
 * given fallback text and a deserializer the given default value, so a bad or missing save never
 * stops a caller. The Prefs forms read the JSON stored under a key of PlayerPrefs or ObscuredPrefs
 * and give the default when the key is missing or its text does not parse.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using UnityEngine;

namespace Welrinor {
	public static class WelrinorJsonConvert {
		private static readonly JsonSerializerSettings ignoreNull = new JsonSerializerSettings {
			NullValueHandling = NullValueHandling.Ignore
		};

		public static string Serialize(object value, string defaultValue = null) {
			return SerializeObject(value, defaultValue);
		}

		public static string SerializeObject(object value, string defaultValue = null) {
			try {
				return JsonConvert.SerializeObject(value);
			} catch (Exception e) {
				WelrinorLog.Error("WelrinorJsonConvert: cannot serialize " + (value == null ? "null" : value.GetType().Name) + ": " + e.Message);
				return defaultValue;
			}
		}

		/// <summary>
		/// Leaves out every member whose value is null.
		/// </summary>
		public static string SerializeObjectIgnoreNull(object value, Formatting formatting = Formatting.None, string defaultValue = null) {
			try {
				return JsonConvert.SerializeObject(value, formatting, ignoreNull);
			} catch (Exception e) {
				WelrinorLog.Error("WelrinorJsonConvert: cannot serialize " + (value == null ? "null" : value.GetType().Name) + ": " + e.Message);
				return defaultValue;
			}
		}

		public static T Deserialize<T>(string json, T defaultValue = default(T)) {
			return DeserializeObject<T>(json, defaultValue);
		}

		/// <summary>
		/// Empty text, the JSON null and unparsable text all give defaultValue.
		/// </summary>
		public static T DeserializeObject<T>(string json, T defaultValue = default(T)) {
			if (string.IsNullOrEmpty(json)) {
				return defaultValue;
			}
			try {
				T value = JsonConvert.DeserializeObject<T>(json);
				return value == null ? defaultValue : value;
			} catch (Exception e) {
				WelrinorLog.Error("WelrinorJsonConvert: cannot read " + typeof(T).Name + ": " + e.Message);
				return defaultValue;
			}
		}

		public static T DeserializeObscuredPrefs<T>(string key, T defaultValue = default(T)) {
			if (!ObscuredPrefs.HasKey(key)) {
				return defaultValue;
			}
			return DeserializeObject<T>(ObscuredPrefs.GetString(key), defaultValue);
		}

		public static T DeserializePlayerPrefs<T>(string key, T defaultValue = default(T)) {
			if (!PlayerPrefs.HasKey(key)) {
				return defaultValue;
			}
			return DeserializeObject<T>(PlayerPrefs.GetString(key), defaultValue);
		}

		/// <summary>
		/// Copies the values found in the JSON onto the existing object; members the JSON does not
		/// name keep their values.
		/// </summary>
		public static void PopulateObject(string json, object target) {
			if (string.IsNullOrEmpty(json) || target == null) {
				return;
			}
			try {
				JsonConvert.PopulateObject(json, target);
			} catch (Exception e) {
				WelrinorLog.Error("WelrinorJsonConvert: cannot populate " + target.GetType().Name + ": " + e.Message);
			}
		}
	}
}
