/*
 * Builds Facebook gift requests for two item kinds. Object id strings map to Item and back, and
 * each item with an ask or send action picks a localized title and description, falling back to
 * ID_GIFT. SendGift calls FB.AppRequest with OGActionType.SEND and passes the raw result to the
 * caller, while AskGift goes through SPFacebook.AskGift. When no recipients are given, both use
 * every id in SPFacebook's friendsIds. Initialize and OnDestroy add and remove the handler for
 * finished app requests.
 */
#region Using Statements

using SA.Common.Pattern;
using System;
using UnityEngine.UI;
using rowIds = Google2u.Localization.rowIds;

#endregion

[System.Obsolete ("No gifts from BBP onwards. Only is Blossom and BSM")]
public class FbGiftManager : Welrinor.WelrinorSingleton<FbGiftManager>
{
    public enum Item
    {
        LIFE,
        GEMS,
    }
    /// <summary>
    /// Sent as the request's object id; GetItemFromId maps these strings back to an Item.
    /// </summary>
    public const string LIFE_FB_ID = "FB_OBJECT_ID_LIFE";
    public const string GEMS_FB_ID = "FB_OBJECT_ID_GOLD";

	public void Initialize()
    {
        // Remove-then-add keeps one subscription if Initialize runs more than once.
        SPFacebook.OnAppRequestCompleteAction -= SPFacebook_OnAppRequestCompleteAction;
        SPFacebook.OnAppRequestCompleteAction += SPFacebook_OnAppRequestCompleteAction;
	}

	void OnDestroy()
	{
		SPFacebook.OnAppRequestCompleteAction -= SPFacebook_OnAppRequestCompleteAction;
	}

	void SPFacebook_OnAppRequestCompleteAction(FB_AppRequestResult obj)
	{
		if(obj.IsSucceeded)
		{
		}
	}

	public void SendGift(string objId, string friend, Action<Facebook.Unity.IAppRequestResult> callback = null)
	{
	    // A null or empty friend becomes a null array, which makes the Item overload send to all
	    // friends.
	    SendGift(GetItemFromId(objId), string.IsNullOrEmpty(friend) ? null : new string[] { friend }, callback);
	}

    public void SendGift(string objId, string[] toFriends = null, Action<Facebook.Unity.IAppRequestResult> callback = null)
	{
        SendGift(GetItemFromId(objId), toFriends, callback);
	}

    public void SendGift(Item item, string[] toFriends = null, Action<Facebook.Unity.IAppRequestResult> callback = null)
    {
        // A null list means all friends; friendsIds must be non-null here, since ToArray is called
        // on it.
        if (toFriends == null)
            toFriends = Singleton<SPFacebook>.Instance.friendsIds.ToArray();

        Facebook.Unity.FB.AppRequest(
            GetItemDesc(item, FB_RequestActionType.SEND),
            Facebook.Unity.OGActionType.SEND,
            GetItemId(item), 
            toFriends, 
            string.Empty,
            GetItemTitle(item, FB_RequestActionType.SEND),
            (res) => 
            {
                // The lambda lets the callback be optional; with none, the result is dropped.
                if (callback != null)
                {
                    callback(res);
                }
            }
        );
    }

    

    public void AskGift(Item item, string[] toFriends = null)
    {
        if (toFriends == null)
            toFriends = Singleton<SPFacebook>.Instance.friendsIds.ToArray();

		// The ask request puts the title before the description, in the order SPFacebook.AskGift
		// takes them.
		Singleton<SPFacebook>.Instance.AskGift(
            GetItemTitle(item, FB_RequestActionType.ASK),
            GetItemDesc(item, FB_RequestActionType.ASK),
            GetItemId(item), 
			string.Empty, 
			toFriends);
    }

    string GetItemTitle(Item item, FB_RequestActionType type)
    {
        // For example, GEMS with ASK gives ID_FB_ASK_GEMS_TITLE; any other action type falls
        // through the break to ID_GIFT.
        switch (item)
        {
            case Item.LIFE:
                if (type == FB_RequestActionType.ASK)
                {
                    return TextStrings.Get(rowIds.ID_FB_ASK_LIFE_TITLE);
                }
                else if (type == FB_RequestActionType.SEND)
                {
                    return TextStrings.Get(rowIds.ID_FB_SEND_LIFE_TITLE);
                }
                break;
            case Item.GEMS:
                if (type == FB_RequestActionType.ASK)
                {
                    return TextStrings.Get(rowIds.ID_FB_ASK_GEMS_TITLE);
                }
                else if (type == FB_RequestActionType.SEND)
                {
                    return TextStrings.Get(rowIds.ID_FB_SEND_GEMS_TITLE);
                }
                break;
        }
        return TextStrings.Get(rowIds.ID_GIFT);
    }

    string GetItemDesc(Item item, FB_RequestActionType type)
    {
        // Same lookup as GetItemTitle, but for the description keys, with the same ID_GIFT
        // fallback.
        switch (item)
        {
            case Item.LIFE:
                if (type == FB_RequestActionType.ASK)
                {
                    return TextStrings.Get(rowIds.ID_FB_ASK_LIFE_DESC);
                }
                else if (type == FB_RequestActionType.SEND)
                {
                    return TextStrings.Get(rowIds.ID_FB_SEND_LIFE_DESC);
                }
                break;
            case Item.GEMS:
                if (type == FB_RequestActionType.ASK)
                {
                    return TextStrings.Get(rowIds.ID_FB_ASK_GEMS_DESC);
                }
                else if (type == FB_RequestActionType.SEND)
                {
                    return TextStrings.Get(rowIds.ID_FB_SEND_GEMS_DESC);
                }
                break;
        }
        return TextStrings.Get(rowIds.ID_GIFT);
    }

	Item GetItemFromId(string id)
	{
		switch(id)
		{
			case LIFE_FB_ID :
				return Item.LIFE;
            case GEMS_FB_ID:
				return Item.GEMS;
		}
        // Any unknown id, including an empty one, is treated as a life.
        return Item.LIFE;
	}

	string GetItemId(Item item)
	{
		switch(item)
		{
			case Item.LIFE :
				return LIFE_FB_ID;
            case Item.GEMS:
				return GEMS_FB_ID;
		}
		// Only reached for an Item value outside the two named ones.
		return string.Empty;
	}
}
