/*
 * Keeps analytics user properties in step with the player's identifiers: advertiser and device
 * IDs, the Dalmelix user, game service player, Facebook account and game language. Initialize
 * subscribes SetFirebaseUserProperties to the login, connection and language events and starts a
 * coroutine that waits for the advertiser ID; each call sends only values that are new.
 * AppIsQuiting undoes the subscriptions and stops the coroutine.
 */
using DeadMosquito.AndroidGoodies;
using Welrinor;
using Welrinor.Dalmelix;
using SA.Android.GMS.Games;
using SA.Common.Pattern;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WelrinorFirebaseManager : WelrinorSingleton<WelrinorFirebaseManager>
{
    string advertiserId = string.Empty;
    string deviceId = string.Empty;
    string userId = string.Empty;
    string gameServiceId = string.Empty;
    string fbId = string.Empty;
    string gameLanguage = string.Empty;

    const float FB_CALLBACK_TIMEOUT = 7.0f;
    Coroutine waitForAdvIdRoutine;

    public void Initialize()
    {
        // Undoing any earlier setup first keeps repeat calls from subscribing twice or running two
        // waiting coroutines.
        AppIsQuiting();
        Dalmelix.OnConnected += SetFirebaseUserProperties;
        UM_GameServiceManager.OnPlayerConnected += SetFirebaseUserProperties;
        FacebookManager.OnLogin += SetFirebaseUserProperties;
        TextStrings.LanguageChanged += SetFirebaseUserProperties;
        waitForAdvIdRoutine = StartCoroutine(WaitForAdvId());
        SetFirebaseUserProperties();
    }

    protected override void AppIsQuiting()
    {
        base.AppIsQuiting();
        Dalmelix.OnConnected -= SetFirebaseUserProperties;
        UM_GameServiceManager.OnPlayerConnected -= SetFirebaseUserProperties;
        FacebookManager.OnLogin -= SetFirebaseUserProperties;
        TextStrings.LanguageChanged -= SetFirebaseUserProperties;
        if (waitForAdvIdRoutine != null)
        {
            StopCoroutine(waitForAdvIdRoutine);
            waitForAdvIdRoutine = null;
        }
    }

    IEnumerator WaitForAdvId()
    {
        var start = Time.realtimeSinceStartup;
        // Polls each frame until an advertiser ID exists or FB_CALLBACK_TIMEOUT (7 s of real time)
        // passes, then pushes properties either way.
        while (!WelrinorIdentifiers.Instance.HasAdvId && Time.realtimeSinceStartup - start < FB_CALLBACK_TIMEOUT)
        {
            yield return null;
        }
        SetFirebaseUserProperties();
    }

    bool NeedUpdate(string oldVal, string newVal)
    {
        // Empty new values never overwrite a stored one, and a change of case alone does not
        // count: old "ABC" with new "abc" gives false.
        return !string.IsNullOrEmpty(newVal) && !string.Equals(newVal, oldVal, StringComparison.OrdinalIgnoreCase);
    }

    public void SetFirebaseUserProperties()
    {
        // Each block compares against the last sent value so an unchanged property is not sent
        // again on every event.
        if (NeedUpdate(advertiserId, WelrinorIdentifiers.Instance.WelrinorAdvertiserId))
        {
            advertiserId = WelrinorIdentifiers.Instance.WelrinorAdvertiserId;
            WelrinorFirebaseAnalytics.SetUserProperty("adv_id", advertiserId);
        }
        if (NeedUpdate(deviceId, WelrinorIdentifiers.Instance.DeviceId))
        {
            deviceId = WelrinorIdentifiers.Instance.DeviceId;
            WelrinorFirebaseAnalytics.SetUserProperty("device_id", deviceId);
        }
        // Optional services are checked with HasInstance, and the game service player and Facebook
        // user info are null-checked, before their IDs are read.
        if (Dalmelix.HasInstance && NeedUpdate(userId, Dalmelix.Instance.UserId))
        {
            userId = Dalmelix.Instance.UserId;
            WelrinorFirebaseAnalytics.SetUserProperty("dalmelix_id", userId);
        }
        if (UM_GameServiceManager.HasInstance && UM_GameServiceManager.Instance.Player != null &&
            NeedUpdate(gameServiceId, UM_GameServiceManager.Instance.Player.PlayerId))
        {
            gameServiceId = UM_GameServiceManager.Instance.Player.PlayerId;
            WelrinorFirebaseAnalytics.SetUserProperty("game_service_id", gameServiceId);
        }
        if (SPFacebook.HasInstance && SPFacebook.Instance.IsLoggedIn && SPFacebook.Instance.userInfo != null &&
            NeedUpdate(fbId, SPFacebook.Instance.userInfo.Id))
        {
            fbId = SPFacebook.Instance.userInfo.Id;
            WelrinorFirebaseAnalytics.SetUserProperty("fb_id", fbId);
        }
        if (TextStrings.HasInstance && NeedUpdate(gameLanguage, TextStrings.Instance.LanguageValue))
        {
            gameLanguage = TextStrings.Instance.LanguageValue;
            WelrinorFirebaseAnalytics.SetUserProperty("game_language", gameLanguage);
        }
    }
}
