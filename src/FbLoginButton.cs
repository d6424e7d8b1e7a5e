/*
 * Button that starts a Facebook login requesting the friends permission when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

public class FbLoginButton : WelrinorButtonInteractable
{
    protected override void OnClick()
    {
        base.OnClick();
        WelrinorSingleton<FacebookManager>.Instance.LoginWithFriendsPermission();
    }
}
