/*
 * Button that opens the HowToPlayHelp panel after the base click handling.
 */
using UnityEngine;
using Welrinor;

public class HowToPlayHelpButton : WelrinorButtonInteractable
{


    protected override void OnClick()
    {
        base.OnClick();
        WelrinorSingletonSafe<HowToPlayHelp>.Instance.Show();
    }

}
