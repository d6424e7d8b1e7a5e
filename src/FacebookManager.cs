/*
 * Handles Facebook login for the game. Initialize subscribes OnInit and starts the SPFacebook
 * plugin, and OnInit calls Login when a session already exists. Login and
 * LoginWithFriendsPermission either open the plugin's login and wait for OnAuth, or go straight to
 * LoggedIn when the current state already qualifies. LoggedIn waits until the device is online,
 * then loads permissions, fires OnLogin and starts a coroutine that requests user and friend data,
 * unlocks an achievement and initializes FbAppRequestManager. Every event handler is removed
 * before it is added, so repeated calls don't stack subscriptions.
 */
#region Using Statements

using Facebook.Unity;
using SA.Common.Pattern;
using System;
using System.Collections;
using UnityEngine;

#endregion

public class FacebookManager : Welrinor.WelrinorSingleton<FacebookManager>
{
    /// <summary>
    /// Achievement id given to UM_GameServiceManager, and unlocked after login unless its progress
    /// is already 100.
    /// </summary>
    const string ACHIEVEMENT_FB_ID = "Facebook";

    #region implementation

    /// <summary>
    /// Starts as an empty lambda so OnLogin() can be invoked without a null check; it fires each
    /// time LoggedIn gets past the offline check.
    /// </summary>
    public static System.Action OnLogin = () => { };

    /// <summary>
    /// UserId and TokenString fall back to "" without a session or token, so this is false for a
    /// session that has no usable token.
    /// </summary>
    public bool IsValidLogin
    {
        get
        {
            return IsLoggedIn && !string.IsNullOrEmpty(UserId) && !string.IsNullOrEmpty(TokenString);
        }
    }

    public bool HasGrantedFriendsPermissions
    {
        get
        {
            // Combines a valid login with the permission flag held by WelrinorSPFacebook.
            return IsValidLogin && Welrinor.WelrinorSingleton<WelrinorSPFacebook>.Instance.HasFriendsPermission;
        }
    }

    public bool IsLoggedIn
    {
        get
        {
            return FB.IsLoggedIn;
        }
    }

    public string UserId
    {
        get
        {
            if (FB.IsLoggedIn && AccessToken.CurrentAccessToken != null)
                return AccessToken.CurrentAccessToken.UserId;

            return "";
        }
    }

    public string TokenString
    {
        get
        {
            if (FB.IsLoggedIn && AccessToken.CurrentAccessToken != null)
                return AccessToken.CurrentAccessToken.TokenString;

            return "";
        }
    }

    public void Initialize()
    {
        // The -= before += keeps a single subscription if Initialize runs twice, and OnInit
        // removes itself, so it handles one init completion per Initialize.
        SPFacebook.OnInitCompleteAction -= OnInit;
        SPFacebook.OnInitCompleteAction += OnInit;
        Singleton<SPFacebook>.Instance.Init();
        Welrinor.WelrinorSingleton<WelrinorSPFacebook>.Instance.Initialize();
    }

    void OnInit()
    {
        SPFacebook.OnInitCompleteAction -= OnInit;
        // A session restored at init goes through Login, which skips the dialog when user id and
        // token are present.
        if (IsLoggedIn)
        {
            Login();
        }
    }

    public void LoginWithFriendsPermission()
    {
        WelrinorLog.Info("FacebookManager.LoginWithFriendsPermission HasGrantedFriendsPermissions : " + HasGrantedFriendsPermissions);
        // Same flow as Login, but the check also needs the friends permission flag, so a login
        // without it opens the plugin login again.
        if (!HasGrantedFriendsPermissions)
        {
            SPFacebook.OnAuthCompleteAction -= OnAuth;
            SPFacebook.OnAuthCompleteAction += OnAuth;
            Singleton<SPFacebook>.Instance.Login();
        }
        else
        {
            LoggedIn();
        }
    }

    public void Login()
    {
        if (!IsValidLogin)
        {
            SPFacebook.OnAuthCompleteAction -= OnAuth;
            SPFacebook.OnAuthCompleteAction += OnAuth;
            Singleton<SPFacebook>.Instance.Login();
        }
        else
        {
            LoggedIn();
        }
    }

    void OnAuth(FB_LoginResult result)
    {
        // Success is judged by IsValidLogin, not by the result object, which is only used for the
        // warning text.
        if (IsValidLogin)
        {
            LoggedIn();
        }
        else
        {
            WelrinorLog.Warn("Failed to Facebook log in:" + result.Error);
        }
    }

    void LoggedIn()
    {
        // While offline, LoggedIn hooks itself to InternetAvailable and returns; the rerun removes
        // that hook, so it fires once per reconnect.
        if (Welrinor.WelrinorSingleton<Welrinor.WelrinorReachability>.Instance.IsOffline)
        {
            Welrinor.WelrinorReachability.InternetAvailable -= LoggedIn;
            Welrinor.WelrinorReachability.InternetAvailable += LoggedIn;
            return;
        }
        Welrinor.WelrinorReachability.InternetAvailable -= LoggedIn;
        Welrinor.WelrinorSingleton<WelrinorSPFacebook>.Instance.LoadPermissions();
        StartCoroutine(LoggedInCoroutine());
        // OnLogin fires right away, before the user and friend data requested by the coroutine
        // have arrived.
        OnLogin();
    }

    IEnumerator LoggedInCoroutine()
    {
        //Load User Data
        SPFacebook.OnUserDataRequestCompleteAction -= OnUserDataLoaded;
        // Each data handler unsubscribes itself on its first result, so these pairs keep exactly
        // one handler per request.
        SPFacebook.OnFriendsDataRequestCompleteAction -= OnFriendsDataLoaded;
        SPFacebook.OnUserDataRequestCompleteAction += OnUserDataLoaded;
        SPFacebook.OnFriendsDataRequestCompleteAction += OnFriendsDataLoaded;
        Singleton<SPFacebook>.Instance.LoadUserData();
        // Requests up to 50 friends.
        Singleton<SPFacebook>.Instance.LoadFrientdsInfo(50);

        // Fixed one-second waits space out the steps; the code does not wait for the data
        // callbacks before going on.
        yield return new WaitForSeconds(1f);

        // The unlock needs a LoginManager connection and is skipped when progress already reads
        // 100.
        if (Welrinor.WelrinorSingleton<LoginManager>.Instance.IsConnected &&
            Singleton<UM_GameServiceManager>.Instance.GetAchievementProgress(ACHIEVEMENT_FB_ID) != 100)
        {
            Singleton<UM_GameServiceManager>.Instance.UnlockAchievement(ACHIEVEMENT_FB_ID);
        }

        yield return new WaitForSeconds(1f);
        //Request invitable friends (to find out who are welrinor's friends)
        Welrinor.WelrinorSingleton<FbAppRequestManager>.Instance.Initialize();
        Welrinor.WelrinorSingleton<WelrinorLoginReporter>.Instance.ReportFbLogin();
    }

    void OnUserDataLoaded(FB_Result result)
    {
        // Only logs the outcome; nothing else reads the loaded data here.
        SPFacebook.OnUserDataRequestCompleteAction -= OnUserDataLoaded;
        if (result.IsSucceeded)
        {
            WelrinorLog.Info("Facebook User Data loaded successfully");
        }
        else
        {
            WelrinorLog.Error("Failed to load Facebook user data: " + result.Error);
        }
    }

    void OnFriendsDataLoaded(FB_Result result)
    {
        SPFacebook.OnFriendsDataRequestCompleteAction -= OnFriendsDataLoaded;
        if (result.IsSucceeded)
        {
            WelrinorLog.Info("Facebook Friends Data loaded successfully");
        }
        else
        {
            WelrinorLog.Error("Failed to load Facebook user friends data: " + result.Error);
        }
    }
    #endregion
}
