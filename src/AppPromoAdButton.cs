/*
 * Drives a cross-promotion button that stays hidden, with a backup button shown, until a promo
 * icon downloads. Start checks the player's progress, asks the install checker for an app to
 * promote and downloads its least-viewed icon. IconDownloaded then reveals the button, records the
 * view, and prefetches the next least-viewed icon and interstitial. A click logs an analytics
 * event and opens either the app or a promo panel, and the shown name is sometimes swapped for a
 * generic label.
 */
using rowIds = Google2u.Localization.rowIds;
using Welrinor;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class AppPromoAdButton : CancelAutoPlayButton
{
    public Image img;

    public Animation anim;

    public bool directAppStore;

    public WelrinorPivot pivot;

    public WelrinorText gameName;

    private PromoApp myApp;

    public GameObject backupButton;

    private string iconUrl;

    private void Awake()
    {
        base.Awake();
        if (this.img == null)
        {
            this.img = base.GetComponent<Image>();
        }
    }

    private int GetMinCrossPromoteLevel()
    {
        // Scene build index 5 needs level 21 before promos appear; every other scene needs 16.
        if (SceneManager.GetActiveScene().buildIndex == 5)
        {
            return 21;
        }

        return 16;
    }

    public void Start()
    {
        base.gameObject.SetActive(false);
        if (this.backupButton != null)
        {
            this.backupButton.SetActive(true);
        }

        if (WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked < this.GetMinCrossPromoteLevel())
        {
            return;
        }

        this.myApp = WelrinorSingleton<AppInstallChecker>.Instance.GetAppToPromote();
        if (this.myApp != null)
        {
            this.DownloadPromoAppIcons(this.myApp);
        }
    }

    private void DownloadPromoAppIcons(PromoApp app)
    {
        this.myApp = app;
        if (this.gameName != null)
        {
            this.gameName.Set(this.GetRandomName(app.name));
        }

        this.iconUrl = WelrinorSingleton<AppInstallChecker>.Instance.GetLowestViewed(app.iconUrls);
        if (!string.IsNullOrEmpty(this.iconUrl))
        {
            WelrinorSingleton<DownloadImage>.Instance.Download(this.iconUrl, new System.Action<Texture2D>(this.IconDownloaded), false);
        }
    }

    private void CacheOnFile(Texture2D icon)
    {
        // Prefetch callback: the texture is released at once, so nothing from the prefetch stays
        // in memory here.
        global::UnityEngine.Object.Destroy(icon);
    }

    private void IconDownloaded(Texture2D icon)
    {
        // Unity's == makes this false when the button was destroyed before the download finished.
        if (icon != null && this != null)
        {
            if (this.backupButton != null)
            {
                this.backupButton.SetActive(false);
            }

            base.gameObject.SetActive(true);
            this.img.sprite = WelrinorUILib.SpriteFromTexture2d(icon);
            if (this.anim != null)
            {
                this.anim.Play();
            }

            if (!string.IsNullOrEmpty(this.iconUrl))
            {
                WelrinorSingleton<AppInstallChecker>.Instance.Viewed(this.iconUrl);
            }

            // Chosen after Viewed, so the count just recorded feeds into which icon is fetched
            // next.
            string lowestViewedIcon = WelrinorSingleton<AppInstallChecker>.Instance.GetLowestViewed(this.myApp.iconUrls);
            if (!string.IsNullOrEmpty(lowestViewedIcon))
            {
                WelrinorSingleton<DownloadImage>.Instance.DownloadValid(lowestViewedIcon, new System.Action<Texture2D>(this.CacheOnFile), false);
            }

            string lowestViewedInterstitial = WelrinorSingleton<AppInstallChecker>.Instance.GetLowestViewed(this.myApp.interstitialUrls);
            if (!string.IsNullOrEmpty(lowestViewedInterstitial))
            {
                WelrinorSingleton<DownloadImage>.Instance.DownloadValid(lowestViewedInterstitial, new System.Action<Texture2D>(this.CacheOnFile), false);
            }
        }
    }

    protected override void OnClick()
    {
        base.OnClick();
        WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.SendEventHit("Button", "WelrinorCrossPromo",
            (SceneManager.GetActiveScene().buildIndex != 4) ? "GameCrossPromo" : "MapCrossPromo");
        if (this.myApp != null)
        {
            // Only players with a max level of 41 or more go straight to the app; others see the
            // panel at pivot.
            if (this.directAppStore && WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.GetMaxLevel() >= 41)
            {
                WelrinorSingletonSafe<CrossPromoUI>.Instance.OpenApp(this.myApp);
            }
            else
            {
                WelrinorSingletonSafe<CrossPromoUI>.Instance.Show(this.myApp, false, this.pivot);
            }
        }
        else
        {
            // No app was chosen, so the click falls back to a rewarded video with a null argument.
            WelrinorLog.Error("Showing cross promotion icon for null advertisement");
            WelrinorSingleton<AdvManager>.Instance.ShowRewardedVideo(null);
        }
    }

    public string GetRandomName(string gameName)
    {
        // About 75% of values keep the real name. Values between 0.75 and 0.9 give the free-game
        // label, and the rest, including exactly 0.75 and 0.9, give the new-game label; for
        // example, 0.8 gives the free label.
        float value = UnityEngine.Random.value;
        return value < 0.75f
            ? gameName
            : ((value > 0.75f && value < 0.9f) ? TextStrings.Get(rowIds.ID_FREE_GAME) : TextStrings.Get(rowIds.ID_NEW_GAME));
    }
}
