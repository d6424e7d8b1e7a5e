/*
 * Keeps this object active only while the current language is English.
 */
using UnityEngine;
using Welrinor;
using Google2u;

public class EnglishOnly : MonoBehaviour
{

	void Awake ()
	{
		// Subscribed in Awake and removed only in OnDestroy, so language changes still reach the
		// object while it is inactive.
		TextStrings.LanguageChanged += Refresh;
	}

	void OnDestroy ()
	{
		TextStrings.LanguageChanged -= Refresh;
	}

	void OnEnable ()
	{
		Refresh ();
	}

	public void Refresh ()
	{
		if (WelrinorSingleton<TextStrings>.HasInstance) {
			// Skips an object that Unity has already destroyed but that is still subscribed.
			if (this != null )
				gameObject.SetActive (WelrinorSingleton<TextStrings>.Instance.IsEnglish ());
			}
	}
}
