/*
 * Button that opens the shared language popup after the base click handling.
 */
using UnityEngine;
using Welrinor;

public class LanguageUIButton : WelrinorButtonInteractable
{
    protected override void OnClick()
    {
        base.OnClick();
        WelrinorSingletonSafe<LanguagePopup>.Instance.Show();
    }
}
