/*
 * Shows the current language name and updates it whenever TextStrings raises LanguageChanged.
 */
using Google2u;
using UnityEngine;
using Welrinor;
public class CurrentLanguage : WelrinorText
{

	void Start ()
	{
		TextStrings.LanguageChanged += Refresh;
		Refresh ();
	}

	void OnDestroy ()
	{
		TextStrings.LanguageChanged -= Refresh;
	}

	void Refresh ()
	{
		Set (WelrinorSingleton<TextStrings>.Instance.LanguageValue);
	}

}
