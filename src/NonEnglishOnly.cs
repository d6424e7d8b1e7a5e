/*
 * Keeps its game object active only while the language is not English, re-checking on enable and
 * on every language-change event.
 */
using Welrinor;
using UnityEngine;

public class NonEnglishOnly : MonoBehaviour {

    // Use this for initialization
    void Awake () {
        TextStrings.LanguageChanged += Refresh;
    }

    void OnDestroy(){
        TextStrings.LanguageChanged -= Refresh;
    }

    void OnEnable()
    {
        Refresh();
    }

    public void Refresh()
    {
        // A destroyed component compares equal to null in Unity, so this check covers the event
        // firing after destruction.
        if(WelrinorSingleton<TextStrings>.HasInstance && this != null)
            gameObject.SetActive(!WelrinorSingleton<TextStrings>.Instance.IsEnglish());
    }
}
