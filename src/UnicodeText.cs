using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Welrinor;

/// <summary>
/// Unicode text set/refresh any time based on language change
/// </summary>
public class UnicodeText : WelrinorText
{
	new void Awake ()
	{
		base.Awake ();
		// Subscribed here and removed in OnDestroy, since the static event would otherwise keep
		// destroyed objects alive.
		TextStrings.LanguageChanged += Refresh;
		Refresh ();
	}

	protected void OnDestroy ()
	{
		TextStrings.LanguageChanged -= Refresh;
	}

	virtual public void Refresh ()
	{
		if (Application.isPlaying && WelrinorSingleton<TextStrings>.HasInstance)
		{
			SetLanguageFont (WelrinorSingleton<TextStrings>.Instance.IsUnicode);
		}
	}
}
