/*
 * Decides whether to sign the player in to the game service automatically, keeping a count of
 * declined sign-ins in PlayerPrefs so that auto-connect stops after repeated refusals. Connect
 * subscribes the connected and disconnected handlers for a single attempt. Whichever handler fires
 * updates the stored counter and unsubscribes both. After a successful sign-in, the native friend
 * list is either fetched after a delay, when the friends event is ready, or restored from the
 * obscured-prefs cache that the last successful fetch wrote.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Welrinor;
using SA.Common.Pattern;
using UnityEngine;

public class LoginManager : Welrinor.WelrinorSingleton<LoginManager>
{
    /// <summary>
    /// PlayerPrefs key for the decline counter. It holds -1 after a successful sign-in, 0 when it
    /// was never set, and 1 or more after declines.
    /// </summary>
    private const string DISCONNECT_PP_KEY = "NoLogin";
    private int disconnectCount;
    const string EVENT_LOAD_NATIVE_FRIENDS = "LoginManager.LoadNativeFriends";
    const string PP_KEY_NATIVE_FRIENDS = "LoginManager.NativeFriends";

    public bool IsEnabled
    {
        get
        {
            // if amazon : there is no login
            if (WelrinorLibSetting.IsAmazon())
            {
                return false;
            }
            return true;
        }
    }

    public bool IsConnected
    {
        get
        {
            return UM_GameServiceManager.Instance.IsConnected;
        }
    }

    /// <summary>
    /// Reads the stored counter fresh on each call. With the limit of 2, a player who declined once
    /// (stored 1) is still auto-connected, while two declines (stored 2) stop it.
    /// </summary>
    public bool CanAutoConnect()
    {
        disconnectCount = PlayerPrefs.GetInt(DISCONNECT_PP_KEY, 0);
        return IsEnabled && disconnectCount < MaxDisconnectCount();
    }

    /// <summary>
    /// Android players with fewer than 5 days played get a limit of 0. Only a stored -1, meaning a
    /// past successful sign-in, then passes the check in CanAutoConnect; a never-set 0 does not.
    /// </summary>
    int MaxDisconnectCount()
    {
        if (Application.platform == RuntimePlatform.Android && LocalAnalytics.Instance.GetTotalDaysPlayed() < 5)
        {
            return 0;
        }
        return 2;
    }

    public void Initialize()
    {
        if (LoginManager.Instance.CanAutoConnect())
        {
            LoginManager.Instance.Connect();
        }
        else
        {
            WelrinorLog.Warn(IsEnabled + " Cannot auto connect, player have declined " + disconnectCount + " times");
        }
    }

    public void Connect()
    {
        WelrinorLog.Warn("Connecting to game service");
        // Removing the handlers before adding them keeps repeated Connect calls from registering
        // each handler twice.
        UM_GameServiceManager.OnPlayerConnected -= OnConnected;
        UM_GameServiceManager.OnPlayerDisconnected -= OnDisconnected;
        UM_GameServiceManager.OnPlayerConnected += OnConnected;
        UM_GameServiceManager.OnPlayerDisconnected += OnDisconnected;
        UM_GameServiceManager.Instance.Connect();
    }

    private void OnConnected()
    {
        // reset counter
        disconnectCount = -1;
        // The counter is stored as -1 rather than 0 for two reasons. A later disconnect still
        // lands on 1, and the value passes the zero limit that new Android players get.
        PlayerPrefs.SetInt(DISCONNECT_PP_KEY, disconnectCount);
        ConnectionFinished();
        WelrinorLoginReporter.Instance.ReportNativeLogin();
        // only attemp to load native friends after 12 hours. because each attempt will block 
        // game from playing for 7 seconds!. When android user hasnot logged in to google play,
        // it just hangs without any callback using the api: GetPlaersList, GetFriendList
        // These apis only work after user manually logs in. 

        if (Welrinor.WelrinorSingleton<WelrinorEventManager>.Instance.IsReady(EVENT_LOAD_NATIVE_FRIENDS, defaultVal: true))
        {
            LeanTween.delayedCall(7f, () =>
            {
                // The delayed callback can run after this component is destroyed; Unity's
                // overloaded null check catches that case.
                if (this == null) { return; }
                UM_GameServiceManager.ActionFriendsListLoaded -= NativeFriendsLoaded;
                UM_GameServiceManager.ActionFriendsListLoaded += NativeFriendsLoaded;
                UM_GameServiceManager.Instance.LoadFriends();
            });
        }
        else
        {
            // Removes any subscription left by an earlier delayed fetch before the cached list is
            // used.
            UM_GameServiceManager.ActionFriendsListLoaded -= NativeFriendsLoaded;
            UM_GameServiceManager.Instance.FriendsLoadedFromCache(WelrinorJsonConvert.DeserializeObscuredPrefs<List<string>>(PP_KEY_NATIVE_FRIENDS));
        }
    }

    private void NativeFriendsLoaded(UM_Result res)
    {
        // One-shot handler: it unsubscribes itself whatever the result.
        UM_GameServiceManager.ActionFriendsListLoaded -= NativeFriendsLoaded;
        if (res.IsSucceeded)
        {
            WelrinorLog.Warn("Native Friends: " + UM_GameServiceManager.Instance.FriendsList.ToWelrinorString());
            // On success the friends event is pushed 12 hours ahead and the list is cached, so
            // sign-ins before then take the cached branch in OnConnected.
            WelrinorEventManager.Instance.ResetRegisterEventHours(EVENT_LOAD_NATIVE_FRIENDS, 12);
            ObscuredPrefs.SetString(PP_KEY_NATIVE_FRIENDS, WelrinorJsonConvert.Serialize(UM_GameServiceManager.Instance.FriendsList));
        }
        else
        {
            WelrinorLog.Warn("NativeFriendsLoaded Error: " + res.Error);
        }
    }

    private void OnDisconnected()
    {
        // Starting from -1 after a past success, this yields 0, which is raised to 1. Any
        // disconnect therefore counts as at least one decline.
        disconnectCount++;
        if (disconnectCount < 1)
        {
            disconnectCount = 1;
        }
        PlayerPrefs.SetInt(DISCONNECT_PP_KEY, disconnectCount);
        ConnectionFinished();
    }

    private void ConnectionFinished()
    {
        // Called after either outcome, so a later change in sign-in state is not handled until
        // Connect is called again.
        UM_GameServiceManager.OnPlayerConnected -= OnConnected;
        UM_GameServiceManager.OnPlayerDisconnected -= OnDisconnected;
    }

    // -- helpers
    public void LoadNativeUserPhoto(UM_Player user, Action<Texture2D> downloaded)
    {
        // A valid cached small photo is handed back at once. Otherwise the callback is subscribed,
        // removed first to avoid a double call, and fires when the photo loads.
        Texture2D u1Pic = user.SmallPhoto;
        if (DownloadImage.Instance.IsValidTex2D(u1Pic))
        {
            downloaded.Invoke(u1Pic);
        }
        else
        {
            user.SmallPhotoLoaded -= downloaded;
            user.SmallPhotoLoaded += downloaded;
            user.LoadSmallPhoto();
        }
    }
}
