/*
 * One language entry in the picker. Set stores the label, the language value and a close callback.
 * A click reinitializes TextStrings with that value and then runs the callback.
 */
using UnityEngine;
using System;
using Welrinor;

public class LanguageButton : WelrinorButtonInteractable
{
    public WelrinorText displayText;
    string value;
    System.Action onClose;

    public void Set(string displayText, string value, System.Action onClose = null)
    {
        this.displayText.Set(displayText);
        this.value = value;
        this.onClose = onClose;
    }

    protected override void OnClick()
    {
        base.OnClick();

        // Text is switched to the chosen language before the callback closes the list.
        WelrinorSingleton<TextStrings>.Instance.Initialize(value);

        if (onClose != null)
        {
            onClose();
        }
    }

}
