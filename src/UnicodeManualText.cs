/*
 * Switches a text between the language's Unicode font and its original fonts on each set call. The
 * isUnicode flag records the current state, so repeated calls do not swap fonts again. Awake
 * derives that state by comparing the assigned font with the fonts held by TextStrings.
 */
using UnityEngine;
using Welrinor;

public class UnicodeManualText : WelrinorText {
	bool isUnicode;

	protected new void Awake () {
		base.Awake ();
		isUnicode = false;
		if (GetFont () != null && WelrinorSingleton<TextStrings>.HasInstance) {
			isUnicode = GetFont () == WelrinorSingleton<TextStrings>.Instance.unicodeFont;
		} else if (GetFontPro() != null) {
			isUnicode = GetFontPro() == WelrinorSingleton<TextStrings>.Instance.unicodeFontPro;
		}
	}

	public void SetUnicode (string val) {
		if (WelrinorSingleton<TextStrings>.Instance.IsUnicode && Application.isPlaying && !isUnicode) {
			SetLanguageFont (true);
			isUnicode = true;
		}
		Set (val);
	}

	/// <summary>
	/// Restores the original fonts only if the Unicode font is currently in use.
	/// </summary>
	public void SetPlain (string val) {
		if (Application.isPlaying && isUnicode) {
			SetFont (origFont, origFontPro);
			isUnicode = false;
		}
		Set (val);
	}
}
