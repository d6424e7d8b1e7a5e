/*
 * Shows the player's own leaderboard photo on a button and keeps it current by listening to
 * DalmelixLBCanvas.DataRefreshed while enabled. It also writes the highest unlocked level into a
 * child text. Clicks walk the player through the sign-in steps one at a time.
 */
using UnityEngine;
using Welrinor;
using Welrinor.Dalmelix;
using UnityEngine.UI;

[RequireComponent(typeof(UnityEngine.UI.Image))]
public class MyPhotoButton : WelrinorButtonInteractable {
    Image img;
    public WelrinorText maxLevelText = null;

    void Awake()
    {
        base.Awake();
        img = GetComponent<Image>();
        // When no text is assigned in the inspector, the first WelrinorText found on this object
        // or its children is used.
        if (maxLevelText == null)
        {
            maxLevelText = GetComponentInChildren<WelrinorText>();
        }
    }

    void OnEnable()
    {
        base.OnEnable();
        // Removing before adding keeps a single subscription even if OnEnable runs again without a
        // matching OnDisable.
        DalmelixLBCanvas.DataRefreshed -= DownloadMyImage;
        DalmelixLBCanvas.DataRefreshed += DownloadMyImage;
        DownloadMyImage();
        if (maxLevelText != null)
        {
            maxLevelText.Set(WelrinorStringLib.getNumberString(UnlockManager.Instance.MaxLevelUnlocked, true));
        }
    }

    void OnDisable()
    {
        base.OnDisable();
        DalmelixLBCanvas.DataRefreshed -= DownloadMyImage;
    }

    void DownloadMyImage()
    {
        // The this != null check guards against the static event calling into a destroyed button.
        // An invalid texture leaves the current override sprite unchanged.
        if (this != null && WelrinorSingleton<DownloadImage>.Instance.IsValidTex2D(WelrinorSingletonSafe<DalmelixLBCanvas>.Instance.MyPhoto))
        {
            img.overrideSprite = WelrinorUILib.SpriteFromTexture2d(WelrinorSingletonSafe<DalmelixLBCanvas>.Instance.MyPhoto);
        }
    }

    protected override void OnClick()
    {
        base.OnClick();

        // Each click advances only one step: social login, then the backend connection, then the
        // friends permission. Several clicks may be needed before the photo appears.
        if (!WelrinorSingleton<FacebookManager>.Instance.IsLoggedIn)
        {
            WelrinorSingleton<FacebookManager>.Instance.Login();
        }
        else if (!WelrinorSingleton<LoginManager>.Instance.IsConnected)
        {
            WelrinorSingleton<LoginManager>.Instance.Connect();
        }
        else if (!WelrinorSingleton<FacebookManager>.Instance.HasGrantedFriendsPermissions)
        {
            WelrinorSingleton<FacebookManager>.Instance.LoginWithFriendsPermission();
        }
        DownloadMyImage();
    }
}
