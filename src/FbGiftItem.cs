/*
 * Shows one Facebook app request as a gift row: sender name and photo, a localized message, and an
 * action icon and background chosen by the request's action type and object id. Initialize stores
 * the request and an accept callback and fills the row, and the row refills itself whenever
 * Facebook friend data finishes loading. A click disables the action button and hands the request,
 * together with Accepted, to the callback. Accepted then shows the completed sprite on success or
 * re-enables the button on failure.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SA.Common.Pattern;
using Welrinor;


[System.Obsolete("No gifts from BBP onwards. Only is Blossom and BSM")]
public class FbGiftItem : MonoBehaviour
{
    public Image playerPhoto;
    public WelrinorText playerName;
    public WelrinorText message;
    public Image actionImage;
    public Image bground;

    public Sprite acceptLife;
    public Sprite acceptGold;
    public Sprite completedSprite;
    public Sprite acceptBg;
    public Sprite giveBg;

    const string OBJECT_GOLD = "FB_OBJECT_ID_GOLD";
    const string OBJECT_LIFE = "FB_OBJECT_ID_LIFE";

    Action<FB_AppRequest, Action<bool>> onAccept;
    FB_AppRequest req;

    /// <summary>
    /// Send rows reuse the accept sprites, so both action types show the same icon for a given
    /// object.
    /// </summary>
    Sprite sendLife { get { return acceptLife; } }
    Sprite sendGold { get { return acceptGold; } }

    void Awake()
    {
        // Subscribed from Awake to OnDestroy, so a row keeps refreshing even while inactive.
        SPFacebook.OnFriendsDataRequestCompleteAction += FbFriendsLoaded;
    }

    void OnDestroy()
    {
        SPFacebook.OnFriendsDataRequestCompleteAction -= FbFriendsLoaded;
    }

    public void Initialize(FB_AppRequest req, Action<FB_AppRequest, Action<bool>> onAccept = null)
    {
        // A request without an object is logged, and the row keeps whatever it showed before.
        if (req.Object == null)
        {
            WelrinorLog.Error("FbGiftItem. Initialize Exception Request: " + req, null);
            return;
        }

        // Clearing the override sprites first keeps a reused row from showing the previous
        // request's icon or photo.
        if (actionImage != null)
            actionImage.overrideSprite = null;

        if (playerPhoto != null)
            playerPhoto.overrideSprite = null;

        this.onAccept = onAccept;
        this.req = req;
        SetConfiguration();

        LoadContentFromFb();
    }

    void LoadContentFromFb()
    {
        // The request's sender name is shown first and is replaced by the friend's name and photo
        // only when logged in and the sender is in the loaded friends list.
        playerName.Set(req.FromName);
        FB_UserInfo info = null;
        if (Singleton<SPFacebook>.Instance.IsLoggedIn)
        {
            if (Singleton<SPFacebook>.Instance.friends != null && Singleton<SPFacebook>.Instance.friends.TryGetValue(req.FromId, out info))
            {
                playerName.Set(info.Name);
                WelrinorSingleton<WelrinorSPFacebook>.Instance.LoadFbUserPhoto(info, SetFriendPhoto, true);
            }
        }
        playerName.GetComponent<TruncateName>().Refresh();
    }

    void SetFriendPhoto(Texture2D photo)
    {
        // this != null catches a row destroyed before the photo arrived, since Unity reports
        // destroyed objects as equal to null.
        if (this != null && playerPhoto != null && WelrinorSingleton<DownloadImage>.Instance.IsValidTex2D(photo))
        {
            playerPhoto.overrideSprite = WelrinorUILib.SpriteFromTexture2d(photo);
        }
    }

    void FbFriendsLoaded(FB_Result res)
    {
        LoadContentFromFb();
    }

    void SetConfiguration()
    {
        // Object ids other than gold or life leave the message and icon untouched but still set
        // the background.
        if (req.ActionType == FB_RequestActionType.Send)
        {
            if (req.Object.Id == OBJECT_GOLD)
            {
                message.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_NEED_GEMS));
                actionImage.overrideSprite = sendGold;
            }
            else if (req.Object.Id == OBJECT_LIFE)
            {
                message.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_NEED_LIFE));
                actionImage.overrideSprite = sendLife;
            }
            bground.overrideSprite = giveBg;
        }
        else if (req.ActionType == FB_RequestActionType.Accept)
        {
            if (req.Object.Id == OBJECT_GOLD)
            {
                message.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_SENT_GEMS));
                actionImage.overrideSprite = acceptGold;
            }
            else if (req.Object.Id == OBJECT_LIFE)
            {
                message.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_SENT_LIFE));
                actionImage.overrideSprite = acceptLife;
            }
            bground.overrideSprite = acceptBg;
        }
    }

    public void ButtonClicked()
    {
        // Disabled at once so a second tap can't fire the callback again while it runs; with no
        // callback the button stays disabled.
        actionImage.GetComponent<Button>().interactable = false;
        if (onAccept != null)
            onAccept(req, Accepted);
    }

    void Accepted(bool success)
    {
        // Guarded because the callback may complete after the row has been destroyed.
        if (this != null && actionImage != null)
        {
            if (success)
            {
                actionImage.overrideSprite = completedSprite;
                return;
            }
            actionImage.GetComponent<Button>().interactable = true;
        }
    }
}
