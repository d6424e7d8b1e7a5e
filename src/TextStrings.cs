/*
 * Chooses the game language and serves localized strings from the Localization sheet. On the first
 * run, Awake maps the system language to a supported code and stores it in PlayerPrefs. Initialize
 * then applies the stored code, sets the Unicode and RTL flags, picks a fallback font if needed
 * and raises LanguageChanged. The static Get and GetFmt look up a row for the current language
 * code, and the string overloads first map a row name to its enum.
 */
using Welrinor;

using System.Collections.Generic;
using System.Security;
using System.Text;
using Google2u;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using System;
using JetBrains.Annotations;
using CodeStage.AntiCheat.ObscuredTypes;

public class TextStrings : WelrinorSingleton<TextStrings> {
	/// <summary>
	/// Starts as an empty delegate, so Initialize can invoke it even when nothing has subscribed;
	/// listeners add themselves with +=.
	/// </summary>
	static public Action LanguageChanged = () => { ; };

	/// <summary>
	/// Matched exactly and case-sensitively against LanguageCode, so "ZH-CN" sets IsUnicode but
	/// "zh-cn" does not.
	/// </summary>
	static string[] UnicodeLanguages = new string[] {"JA", "KO", "ZH", "ZH-TW", "ZH-CN", "AR"};
	static string[] RTLLanguages = new string[] {"AR"};

	static Dictionary<string,Localization.rowIds> idMapping = new Dictionary<string,Localization.rowIds> ();
	/// <summary>
	/// Maps each enum name to its value, for example "ID_COMPLETED" to rowIds.ID_COMPLETED, for
	/// Get(string).
	/// </summary>
	static TextStrings() {
		foreach(var id in Enum.GetValues(typeof(Localization.rowIds))) {
			idMapping.Add(id.ToString (), (Localization.rowIds) id);
		}
	}

	public string LanguageCode = "EN";
	public string LanguageValue = "English";
	public bool IsUnicode { get; private set; }
	public static bool IsRTL { get; private set; }

#region PlayerPrefs Keys
	const string PP_KEY = "LanguageCode";
#endregion

	public Font unicodeFont;
	public TMPro.TMP_FontAsset unicodeFontPro;

	public bool IsEnglish () {
		return LanguageCode == "EN";
	}

	new void Awake () {
		base.Awake ();
		if (!IsMe ()) {
			return;
		}
		IsUnicode = false;
		IsRTL = false;
		// The system language is consulted only while no code is stored. If SetLanguage finds no
		// match, nothing is stored and the default "EN" goes to Initialize.
		if (!PlayerPrefs.HasKey (PP_KEY))
			SetLanguage (Application.systemLanguage.ToString ());
		Initialize (PlayerPrefs.GetString(PP_KEY, LanguageCode));
	}

	/// <summary>
	/// Scans the HEADER_UNITY_CODE row for a cell equal to the system language name, ignoring case
	/// (for example "Japanese"), and takes the HEADER_CODE cell at the same index.
	/// </summary>
	bool SetLanguage(string systemLanguage) {
		var languageRow = Localization.Instance.GetRow (Localization.rowIds.HEADER_UNITY_CODE);
		for (int i = 0; i < languageRow.Length; i++) {
			// The support check uses the code from the candidate column.
			if (String.Equals(systemLanguage, languageRow[i], StringComparison.InvariantCultureIgnoreCase) && IsSupported (Localization.Instance.GetRow (Localization.rowIds.HEADER_CODE).GetStringDataByIndex (i))) {
				LanguageCode = Localization.Instance.GetRow (Localization.rowIds.HEADER_CODE).GetStringDataByIndex (i);
				PlayerPrefs.SetString (PP_KEY, LanguageCode);
				return true;
			}
		}
		// Any remaining name containing "Chinese" maps to "ZH-CN" without the support check.
		if (systemLanguage.Contains ("Chinese")) {
			LanguageCode = "ZH-CN";
			PlayerPrefs.SetString (PP_KEY, LanguageCode);
			return true;
		}
		return false;
	}

	/// <summary>
	/// A code counts as supported when the HEADER_CODE row has a non-empty entry under that
	/// language.
	/// </summary>
	private bool IsSupported (string lang) {
		return !string.IsNullOrEmpty (Localization.Instance.GetRow (Localization.rowIds.HEADER_CODE).GetStringData (lang));
	}

	/// <summary>
	/// An unsupported code leaves every field unchanged and raises no event, but the warning below
	/// is logged on every call.
	/// </summary>
	public void Initialize(string lang) {
		var tryGetValue = Localization.Instance.GetRow (Localization.rowIds.HEADER_CODE).GetStringData (lang);
		if (!string.IsNullOrEmpty (tryGetValue)) {
			LanguageCode = lang;
			LanguageValue = Localization.Instance.GetRow (Localization.rowIds.HEADER_VALUE).GetStringData (LanguageCode);
			IsUnicode = Array.Exists (UnicodeLanguages, x => x == LanguageCode);
			IsRTL = Array.Exists(RTLLanguages, x => x == LanguageCode);
			if (IsUnicode) {
				ValidateUnicodeFont ();
			}
			PlayerPrefs.SetString (PP_KEY, LanguageCode);
			LanguageChanged ();
		}
		WelrinorLog.Warn (string.Format ("System = {0}, User Requested = {1}, Game Language = {2}, IsUnicode={3}", Application.systemLanguage, lang, LanguageCode, IsUnicode));

	}

	/// <summary>
	/// An unknown name logs an error and returns HEADER_CODE. Get then logs it as invalid a second
	/// time and returns that header row's text.
	/// </summary>
	static public Localization.rowIds GetEnumIdFromString (string id) {
		if (!idMapping.ContainsKey(id)) {
			Debug.LogError ("TextString Id is invalid: " + id);
			return Localization.rowIds.HEADER_CODE;
		}
		return idMapping[id];
	}

	/// <summary>
	/// Runs only when no Unicode font is assigned. It prefers a loaded font named Tahoma, falls
	/// back to the first font found, and leaves the field null when no font is loaded.
	/// </summary>
	void ValidateUnicodeFont () {
		if (unicodeFont == null) {
			var allFonts = Resources.FindObjectsOfTypeAll<Font> ();
			foreach (var f in allFonts) {
				if (f.name == "Tahoma") {
					Debug.LogError ("Tahoma font is used");
					unicodeFont = f;
					break;
				}
			}
			if (unicodeFont == null && allFonts.Length > 0) {
				unicodeFont = allFonts [0];
			}
		}
	}


	/// <summary>
	/// Returns an empty string while either the TextStrings singleton or the Localization instance
	/// is missing.
	/// </summary>
	static public string Get (Localization.rowIds id) {
		if (id == Localization.rowIds.HEADER_CODE)
			Debug.LogError ("TextString Id is invalid: " + id.ToString());
		if (WelrinorSingleton<TextStrings>.HasInstance && Localization.Instance != null) {
			return Localization.Instance.GetRow (id).GetStringData (WelrinorSingleton<TextStrings>.Instance.LanguageCode);
		}
		return string.Empty;
	}

	static public string GetFmt(Localization.rowIds id, string val1, string val2) {        
        if (WelrinorSingleton<TextStrings>.HasInstance && IsRTL) {
         }
        return string.Format(Get(id), val1, val2);
    }

	static public string GetFmt(Localization.rowIds id, object[] vals) {
		return string.Format(Get(id), vals);
	}

	static public string GetFmt(Localization.rowIds id, string val) {
        if (WelrinorSingleton<TextStrings>.HasInstance && IsRTL) {
        }
        return string.Format(Get(id), val);
    }

	/// <summary>
	/// The int overloads convert to strings and go through the string overloads.
	/// </summary>
	static public string GetFmt(Localization.rowIds id, int val) {
		return GetFmt (id, val.ToString ());
	}

	static public string GetFmt(Localization.rowIds id, int val1, int val2) {
       	return GetFmt (id, val1.ToString (), val2.ToString ());
	}

	static public string Get (string id) {
		return Get (GetEnumIdFromString (id));
	}
}
