/*
 * The game's additions to Stan's Assets SPFacebook, through the Graph API (WelrinorFbAPI): the
 * friends permission, the friends who do not play yet (invitable friends, with their pictures) and
 * the player's ids in the studio's other games (cross ids). Each load raises its static event when
 * its answer has been read. Signing out forgets all of it.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Welrinor;

public class WelrinorSPFacebook : WelrinorSingleton<WelrinorSPFacebook>
{
    private const int INVITABLE_CACHE_HOURS = 12;
    private const int CROSS_IDS_CACHE_HOURS = 24;

    public static Action OnInvitableFriendsLoaded = () => { };
    public static Action OnCrossIdsLoaded = () => { };

    /// <summary>The player's Facebook id in another of the studio's games.</summary>
    public class FbCrossId
    {
        public string FbId;
        public string GameId;
    }

    public bool HasFriendsPermission { get; private set; }
    public Dictionary<string, FB_UserInfo> WelrinorInvitableFriends = new Dictionary<string, FB_UserInfo>();
    public List<FB_UserInfo> WelrinorInvitableFriendsList = new List<FB_UserInfo>();
    public List<FbCrossId> FbCrossIdList = new List<FbCrossId>();

    private Dictionary<string, string> pictureUrls = new Dictionary<string, string>();

    public void Initialize()
    {
        SPFacebook.OnLogOut -= LoggedOut;
        SPFacebook.OnLogOut += LoggedOut;
    }

    void LoggedOut()
    {
        HasFriendsPermission = false;
        WelrinorInvitableFriends.Clear();
        WelrinorInvitableFriendsList.Clear();
        FbCrossIdList.Clear();
    }

    public void LoadPermissions()
    {
        WelrinorFbAPI.API("me/permissions", HttpMethod.GET, result =>
        {
            JArray data = ReadData(result);
            if (data == null)
            {
                return;
            }
            bool granted = false;
            foreach (JToken item in data)
            {
                if ((string)item["permission"] == "user_friends" && (string)item["status"] == "granted")
                {
                    granted = true;
                }
            }
            HasFriendsPermission = granted;
        });
    }

    /// <summary>
    /// Asks for at most limit friends who do not play, leaving out the ids in excludeIds.
    /// </summary>
    public void LoadInvitableFriends(int limit, List<string> excludeIds)
    {
        string query = "me/invitable_friends?limit=" + limit;
        if (excludeIds != null && excludeIds.Count > 0)
        {
            query += "&excluded_ids=" + Uri.EscapeDataString(new JArray(excludeIds).ToString(Newtonsoft.Json.Formatting.None));
        }
        WelrinorFbAPI.API(query, HttpMethod.GET, result =>
        {
            JArray data = ReadData(result);
            if (data == null)
            {
                return;
            }
            WelrinorInvitableFriends.Clear();
            WelrinorInvitableFriendsList.Clear();
            foreach (JToken item in data)
            {
                JObject friend = item as JObject;
                if (friend == null || string.IsNullOrEmpty((string)friend["id"]) || WelrinorInvitableFriends.ContainsKey((string)friend["id"]))
                {
                    continue;
                }
                FB_UserInfo info = new FB_UserInfo(friend);
                WelrinorInvitableFriends.Add(info.Id, info);
                WelrinorInvitableFriendsList.Add(info);
                string url = (string)friend.SelectToken("picture.data.url");
                if (!string.IsNullOrEmpty(url))
                {
                    pictureUrls[info.Id] = url;
                }
            }
            WelrinorLog.Info("WelrinorSPFacebook: invitable friends = " + WelrinorInvitableFriendsList.Count);
            OnInvitableFriendsLoaded();
        }, INVITABLE_CACHE_HOURS);
    }

    /// <summary>
    /// Reads the player's ids in the studio's games that Dalmelix knows (Communicator's list).
    /// </summary>
    public void LoadCrossFbIds()
    {
        WelrinorFbAPI.API("me/ids_for_business", HttpMethod.GET, result =>
        {
            JArray data = ReadData(result);
            if (data == null)
            {
                return;
            }
            FbCrossIdList.Clear();
            foreach (JToken item in data)
            {
                string gameId = Communicator.GetDalmelixGameIdFromFbGameId((string)item.SelectToken("app.id"));
                if (!string.IsNullOrEmpty(gameId) && !string.IsNullOrEmpty((string)item["id"]))
                {
                    FbCrossIdList.Add(new FbCrossId { FbId = (string)item["id"], GameId = gameId });
                }
            }
            OnCrossIdsLoaded();
        }, CROSS_IDS_CACHE_HOURS);
    }

    /// <summary>
    /// The picture the invitable-friends answer gave, else the user's public Graph picture.
    /// </summary>
    public string GetProfilePicUrl(FB_UserInfo info)
    {
        if (info == null || string.IsNullOrEmpty(info.Id))
        {
            return null;
        }
        string url;
        if (pictureUrls.TryGetValue(info.Id, out url))
        {
            return url;
        }
        return "https://graph.facebook.com/" + info.Id + "/picture?type=large";
    }

    public void LoadFbUserPhoto(FB_UserInfo info, Action<Texture2D> loaded, bool cache)
    {
        WelrinorSingleton<DownloadImage>.Instance.Download(GetProfilePicUrl(info), loaded, cache);
    }

    /// <summary>
    /// The "data" list of a Graph answer; null, with a warning, when the call failed.
    /// </summary>
    static JArray ReadData(WelrinorFbResult result)
    {
        if (!result.IsSuccess)
        {
            return null;
        }
        try
        {
            return JObject.Parse(result.Data)["data"] as JArray;
        }
        catch (Exception e)
        {
            WelrinorLog.Warn("WelrinorSPFacebook: unreadable Graph answer: " + e.Message);
            return null;
        }
    }
}
