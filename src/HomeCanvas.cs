/*
 * Drives the home screen. Start plays menu music and logs the advertiser id. It then subscribes
 * Check to FacebookManager.OnLogin and CheckFb to SPFacebook's user-data callback, runs Check
 * once, shows the menu-screen ad and enables immersive mode. Check hides both the login button and
 * the info button whenever FacebookManager reports a valid login, so every login or user-data
 * event refreshes them. Play picks one of two loading effects depending on whether the player
 * looks brand new, and OnDestroy removes both handlers.
 */
using UnityEngine;
using Welrinor;

public class HomeCanvas : MonoBehaviour
{
    public CanvasGroup loginMenu;

    [SerializeField]
    private GameObject FbLoginButton;
    [SerializeField]
    private GameObject fBInfoButton;

    void Start()
    {
        WelrinorSingletonSafe<BgMusicManager>.Instance.PlayMenuClip();
        Debug.Log("Welrinor AdvId = " + WelrinorSingleton<WelrinorIdentifiers>.Instance.WelrinorAdvertiserId);

        // Removing the handler before adding it leaves exactly one subscription, so a single login
        // event never runs Check twice.
        FacebookManager.OnLogin -= Check;
        FacebookManager.OnLogin += Check;
        SPFacebook.OnUserDataRequestCompleteAction -= CheckFb;
        SPFacebook.OnUserDataRequestCompleteAction += CheckFb;

        Check();

        WelrinorSingleton<AdvLocationManager>.Instance.ShowAd(AdLocation.MENU_SCREEN, 0f);
        SA.Common.Pattern.Singleton<ImmersiveMode>.Instance.EnableImmersiveMode();
    }

    void OnDestroy()
    {
        // These events are static, so without unsubscribing they would keep a reference to this
        // destroyed component and keep calling Check.
        FacebookManager.OnLogin -= Check;
        SPFacebook.OnUserDataRequestCompleteAction -= CheckFb;
    }

    void CheckFb(FB_Result obj)
    {
        Check();
    }

    public void FbLogin()
    {
        WelrinorSingletonSafe<BaseManager>.Instance.CreatePlayAudioObject(WelrinorSingletonSafe<BaseManager>.Instance.sfxUI.button, 0.3f);
        Check();
        WelrinorSingleton<FacebookManager>.Instance.Login();
    }

    public void Play()
    {
        WelrinorSingletonSafe<BaseManager>.Instance.CreatePlayAudioObject(WelrinorSingletonSafe<BaseManager>.Instance.sfxUI.button, 0.3f);
        BranchPairSetup.ResetAllValue();
        // Locks the menu so the player can't trigger a second load while this one starts.
        loginMenu.interactable = false;

        // Only a player whose highest unlocked level is 1 and whom LocalAnalytics counts as new
        // for the 300 argument goes straight into level 1 with loading effect 5. Everyone else
        // gets effect 4.
        if (WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked == 1 && WelrinorSingleton<LocalAnalytics>.Instance.IsNewFreshUser(300f))
        {
            LevelSelectController.LastVisit = 1;
            GlobalData.SetCurrentLevel(1);
            WelrinorSingletonSafe<WelrinorLoading>.Instance.ShowLevelLoadingEffect(5);
        }
        else
        {
            WelrinorSingletonSafe<WelrinorLoading>.Instance.ShowLevelLoadingEffect(4);
        }
    }

    public void ShowFbConnectInfo()
    {
        WelrinorSingletonSafe<FBConnectUI>.Instance.Show();
    }

    void Check()
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null. An event
        // arriving after destruction returns here instead of touching the destroyed buttons.
        if (this == null)
        {
            return;
        }

        this.FbLoginButton.SetActive(!WelrinorSingleton<FacebookManager>.Instance.IsValidLogin);
        fBInfoButton.SetActive(!WelrinorSingleton<FacebookManager>.Instance.IsValidLogin);
    }
}
