/*
 * Settings button that toggles the Facebook connection: when logged out a click starts login, and
 * when logged in it asks for confirmation before logging out. While enabled, it redraws its photo,
 * frame and connect or disconnect label on login, on logout and when leaderboard data refreshes,
 * subscribing in OnEnable and unsubscribing in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

public class FbSettingButton : WelrinorButtonInteractable
{
    public Image photo;
    public Image frame;
    public WelrinorText connectText;

    void OnEnable()
    {
        base.OnEnable();
        // Each handler is removed before it is added, so repeated enables never subscribe twice.
        FacebookManager.OnLogin -= Check;
        FacebookManager.OnLogin += Check;
        SPFacebook.OnLogOut -= Check;
        SPFacebook.OnLogOut += Check;
        DalmelixLBCanvas.DataRefreshed -= Check;
        DalmelixLBCanvas.DataRefreshed += Check;

        // Called directly so the button is correct as soon as it is enabled, without waiting for
        // an event.
        Check();
    }

    void OnDisable()
    {
        base.OnDisable();
        FacebookManager.OnLogin -= Check;
        SPFacebook.OnLogOut -= Check;
        DalmelixLBCanvas.DataRefreshed -= Check;
    }

    void Check()
    {
        if (WelrinorSingleton<FacebookManager>.Instance.IsLoggedIn)
        {
            // The photo is replaced only when the leaderboard canvas holds a valid texture;
            // otherwise any earlier override stays.
            if (WelrinorSingleton<DownloadImage>.Instance.IsValidTex2D(WelrinorSingletonSafe<DalmelixLBCanvas>.Instance.MyPhoto))
            {
                photo.overrideSprite = WelrinorUILib.SpriteFromTexture2d(WelrinorSingletonSafe<DalmelixLBCanvas>.Instance.MyPhoto);
            }

            frame.gameObject.SetActive(true);
            connectText.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_DISCONNECT));
        }
        else
        {
            // Logged out: the photo override is cleared and the frame hidden, leaving the base
            // image.
            photo.overrideSprite = null;
            frame.gameObject.SetActive(false);
            connectText.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_CONNECT));
        }
    }

    void ShowDisconnectDialog()
    {
        WelrinorSingletonSafe<WelrinorDialog>.Instance.Show(
            TextStrings.Get(Google2u.Localization.rowIds.ID_FB_LOGOUT_WARNING),
            TextStrings.Get(Google2u.Localization.rowIds.ID_LOGOUT),
            new string[] { TextStrings.Get(Google2u.Localization.rowIds.ID_YES), TextStrings.Get(Google2u.Localization.rowIds.ID_NO) },
            true,
            WelrinorSingletonSafe<SpriteLoader>.Instance.others.warningIcon,
            TweenMe.ShowEffect.Scale0to1).Closed += (string result) =>
        {
            // The dialog reports the chosen button's text, so the choice is matched against the
            // localized Yes string.
            if (result == TextStrings.Get(Google2u.Localization.rowIds.ID_YES))
            {
                SA.Common.Pattern.Singleton<SPFacebook>.Instance.Logout();
            }
        };
    }


    protected override void OnClick()
    {
        base.OnClick();
        if (WelrinorSingleton<FacebookManager>.Instance.IsLoggedIn)
        {
            ShowDisconnectDialog();
        }
        else
        {
            WelrinorSingleton<FacebookManager>.Instance.Login();
        }
    }
}
