/*
 * Handles Facebook sharing and invites. Initialize, which FacebookManager calls after login,
 * requests pending requests, invitable friends and cross ids, and restores the last invite time
 * from obscured prefs. ToFbArray builds a recipient list of at most 50 ids, and InviteAll sends it
 * through SendInvite and FB.AppRequest, saving the time only when every recipient got the request.
 * ShareMe and Poke open the share dialogs and report success to the caller as a bool. Callers can
 * use lastInvited and LastInvitedHoursGap to space out invites.
 */
#region Using Statements

using SA.Common.Pattern;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Facebook.Unity;
using rowIds = Google2u.Localization.rowIds;

#endregion


/// <summary>
/// FbApp request manager.
/// </summary>
public class FbAppRequestManager : Welrinor.WelrinorSingleton<FbAppRequestManager>
{
    /// <summary>
    /// Cap on the number of ids ToFbArray returns.
    /// </summary>
    const int MAX_FRIENDS = 50;
    /// <summary>
    /// Number of invitable friends requested in Initialize.
    /// </summary>
    const int MAX_INVI_FRIENDS = 100;

    /// <summary>
    /// MinValue stands for "never invited", so LastInvitedHoursGap is true for any hour count until
    /// the first saved invite.
    /// </summary>
    public DateTime lastInvited = DateTime.MinValue;
    /// <summary>
    /// True until the first ToFbArray call after Initialize; the call that finds it true keeps the
    /// loaded order, and later calls shuffle.
    /// </summary>
    bool initialInvite = true;

    const string FbLastInvitedKey = "FbAppRequestManager.LastInvited";

    /// <summary>
    /// Compares local times. For example, after an invite at 10:00, at 13:00 a gap of 3 returns
    /// true and a gap of 4 returns false.
    /// </summary>
    public bool LastInvitedHoursGap(int hours)
    {
        return DateTime.Now.Subtract(lastInvited).TotalHours >= hours;
    }

    public void Initialize()
    {
        Singleton<SPFacebook>.Instance.LoadPendingRequests();
        Welrinor.WelrinorSingleton<WelrinorSPFacebook>.Instance.LoadInvitableFriends(MAX_INVI_FRIENDS, new List<string>());
        Welrinor.WelrinorSingleton<WelrinorSPFacebook>.Instance.LoadCrossFbIds();
        initialInvite = true;
        lastInvited = Welrinor.WelrinorObscuredPrefs.GetDate(FbLastInvitedKey, DateTime.MinValue);
    }

    /// <summary>
    /// Returns null when the promo picture path can't be parsed as a Uri, so the share goes out
    /// without an image.
    /// </summary>
    Uri GetPicUri()
    {
        try
        {
            return new Uri(Communicator.GetMyPromoPicPath());
        }
        catch (Exception)
        {
            return null;
        }
    }

    public void ShareMe(System.Action<bool> callback = null)
    {
        string desc = Communicator.GetSharingTextWithoutLink();
        string title = TextStrings.Get(rowIds.ID_LOVE) + " Beach Pop";

        UniPasteBoard.SetClipBoardString(desc);

        FB.ShareLink(new Uri("http://beachpop.example"),
            title, desc,
            GetPicUri(), (res) =>
        {
            // this != null uses Unity's destroyed-object check; an error or a cancelled dialog
            // gives false.
            if (this != null && callback != null)
            {
                if (string.IsNullOrEmpty(res.Error) && !res.Cancelled)
                {
                    callback(true);
                }
                else
                {
                    callback(false);
                }
            }
        });
    }

    public void Poke(string friendId, string message = null, Action<bool> result = null)
    {
        if (string.IsNullOrEmpty(message))
        {
            message = Communicator.GetSharingText();
        }

        FB.FeedShare(friendId, new Uri("http://beachpop.example"), "Beach Pop", message, "",
            GetPicUri(), "",

            (res) =>
            {
                if (result != null)
                {
                    // Also needs a PostId, so a dialog closed without a post reports false.
                    if (this != null && string.IsNullOrEmpty(res.Error) && !res.Cancelled && !string.IsNullOrEmpty(res.PostId))
                    {
                        result(true);
                    }
                    else
                    {
                        result(false);
                    }
                }
            });
    }

    public void InviteAll(System.Action<bool> invitedCb = null)
    {
        // With false, only the invitable friends are used; friendsIds are left out.
        string[] toFriends = ToFbArray(false);
        SendInvite(toFriends, (res) =>
        {
            // Counts as success only if the reply lists as many recipients as were sent and has a
            // request id. For example, 50 sent and 47 returned gives false, and lastInvited stays
            // unchanged.
            if (this != null && res != null && res.To != null && toFriends != null && res.To.Count() == toFriends.Length && !string.IsNullOrEmpty(res.RequestID))
            {
                lastInvited = DateTime.Now;
                Welrinor.WelrinorObscuredPrefs.SetDate(FbLastInvitedKey, lastInvited);
                if (invitedCb != null)
                    invitedCb(true);
            }
            else if (this != null && invitedCb != null)
            {
                invitedCb(false);
            }
        });
    }

    public void SendInvite(string userToken, FacebookDelegate<IAppRequestResult> callback = null)
    {
        SendInvite(new string[1] { userToken }, callback);
    }

    public void SendInvite(string[] userTokens, FacebookDelegate<IAppRequestResult> callback = null)
    {
        // The filters, excluded ids and max recipients are null; the description doubles as the
        // request data, and the title is a separate string.
        FB.AppRequest(TextStrings.Get(rowIds.ID_FB_INVITE_DIALOG_DESC),
            userTokens, null, null, null, TextStrings.Get(rowIds.ID_FB_INVITE_DIALOG_DESC), TextStrings.Get(rowIds.ID_FB_INVITE_DIALOG), callback);
    }

    public string[] ToFbArray(bool includeFriends)
    {
        // Returns null when a singleton is missing, when AppConfig.TEST is off and the highest
        // unlocked level is below 23, or when no ids are found.
        if (!UnlockManager.HasInstance || !Singleton<SPFacebook>.HasInstance || !Welrinor.WelrinorSingleton<WelrinorSPFacebook>.HasInstance)
        {
            return null;
        }

        if (!AppConfig.TEST && UnlockManager.Instance.MaxLevelUnlocked < 23)
        {
            return null;
        }

        List<string> friends = new List<string>();
        if (includeFriends && Singleton<SPFacebook>.Instance.friendsIds != null)
        {
            friends.AddRange(Singleton<SPFacebook>.Instance.friendsIds);
        }

        if (Welrinor.WelrinorSingleton<WelrinorSPFacebook>.Instance.WelrinorInvitableFriends != null)
        {
            List<string> welrinorFriends = new List<string>(Welrinor.WelrinorSingleton<WelrinorSPFacebook>.Instance.WelrinorInvitableFriends.Keys);

            if (welrinorFriends != null)
            {
                // Shuffling on later calls lets different invitable friends land inside the 50-id
                // cap.
                if (!initialInvite)
                {
                    welrinorFriends.Shuffle();
                }

                initialInvite = false;

                friends.AddRange(welrinorFriends);
            }
        }

        if (friends == null || friends.Count == 0)
        {
            return null;
        }

        // Friend ids are added first, so they fill the cap before the invitable ones. For example,
        // 30 friends and 40 invitable keep all 30 plus the first 20.
        if (friends.Count > MAX_FRIENDS)
        {
            friends = friends.GetRange(0, MAX_FRIENDS);
        }

        return friends.ToArray();
    }
}
