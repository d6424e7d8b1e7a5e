/*
 * Maps social ids (a provider prefix plus that provider's id) to the game's user ids, keeps the
 * map in ObscuredPrefs and derives the friend user ids from it. Initialize restores the stored
 * map, subscribes to game-service, Facebook and cross-promotion events, and refreshes. Friend
 * lists from the native game service and from Facebook become prefixed social ids and are passed
 * to ScoreLoader. Cross-promotion ids for other games go to LoadCrossUserData. Maps come back
 * through SocialMapsLoaded, which merges them, rebuilds FriendIds and UserIdMap and saves the
 * result. GetSocialMapsToUpload builds the player's own maps for ScoreSaver.
 */
using Welrinor;
using SA.Common.Pattern;
using System.Collections.Generic;
using UnityEngine;

namespace Welrinor.Dalmelix
{
	public class DalmelixSocialMapManager : MonoBehaviour
	{
		private const string PP_KEY = "SocialIdMapKey" ;

        /// <summary>
        /// Example: Facebook id "123" becomes social id "Facebook.123"; the prefix keeps ids from
        /// different providers apart in one dictionary.
        /// </summary>
        public const string FACEBOOK_PREFIX = "Facebook.";
        private const string TWITTER_PREFIX = "Twitter.";
        public const string GOOGLE_PREFIX = "Google.";
        public const string GAME_CENTER_PREFIX = "GameCenter.";
        private const string EDITOR_PREFIX = "Editor.";

		
		/// <summary>
		/// Source of truth keyed by social id. UserIdMap and FriendIds are rebuilt from it in
		/// SocialIdMapUpdated.
		/// </summary>
		private Dictionary<string, DalmelixSocialMap> SocialIdMap = new Dictionary<string, DalmelixSocialMap> () ;
		public Dictionary<string, DalmelixSocialMap> UserIdMap = new Dictionary<string, DalmelixSocialMap> () ;
		public HashSet<string> FriendIds = new HashSet<string> () ;

		/// <summary>
		/// Pending delayed-save tween, kept so that a new request can cancel it.
		/// </summary>
		private int? tweenId;
		
		public void Initialize()
		{
			ReadLocal () ;

			UM_GameServiceManager.OnPlayerConnected -= SubmitSocialMap;
			UM_GameServiceManager.OnPlayerConnected += SubmitSocialMap;
			
			UM_GameServiceManager.ActionFriendsListLoaded -= NativeFriendsLoaded;
			UM_GameServiceManager.ActionFriendsListLoaded += NativeFriendsLoaded;
			
			SPFacebook.OnUserDataRequestCompleteAction -= OnFBLogin;
			SPFacebook.OnUserDataRequestCompleteAction += OnFBLogin;

			SPFacebook.OnFriendsDataRequestCompleteAction -= OnFbFriendsLoaded;
			SPFacebook.OnFriendsDataRequestCompleteAction += OnFbFriendsLoaded;

            WelrinorSPFacebook.OnCrossIdsLoaded -= OnCrossIdsLoaded;
            WelrinorSPFacebook.OnCrossIdsLoaded += OnCrossIdsLoaded;

			// Runs after ReadLocal and the subscriptions; each handler checks the connection
			// itself, so a disconnected Refresh does nothing.
			Refresh () ;
		}

		public void Refresh()
		{
            NativeFriendsLoaded(null) ;
            OnFbFriendsLoaded(null) ;
            OnCrossIdsLoaded();
		}

		private void OnFBLogin(FB_Result unused)
		{
			SubmitSocialMap() ;
		}

		private void SubmitSocialMap()
		{
			// Debounce: each call restarts a ten-second timer, so a burst of connect or login
			// events leads to one ScoreSaver.Refresh ten seconds after the last event.
			if(tweenId.HasValue)
			{
				LeanTween.cancel(tweenId.Value);
			}
			tweenId = LeanTween.delayedCall(10,
                () =>
                {
                    WelrinorSingleton<Dalmelix>.Instance.ScoreSaver.Refresh();
                }).id;
		}

		private void NativeFriendsLoaded(UM_Result unused)
		{
            // Only runs with a non-empty native friend list and a live connection.
            if (Singleton<UM_GameServiceManager>.HasInstance && Singleton<UM_GameServiceManager>.Instance.FriendsList != null
                && Singleton<UM_GameServiceManager>.Instance.FriendsList.Count > 0 && WelrinorSingleton<Dalmelix>.Instance.IsConnected)
             {
                var IdList = new List<string>();
                foreach (var friendId in Singleton<UM_GameServiceManager>.Instance.FriendsList)
                {
                    // Native game-service ids always get the "Google." prefix through
                    // GetNativeSocialId.
                    IdList.Add (GetNativeSocialId(friendId));
                }
                WelrinorSingleton<Dalmelix>.Instance.ScoreLoader.LoadSocialIds(IdList);
			}
		}

		private void OnFbFriendsLoaded(FB_Result unused)
		{
            if (Singleton<SPFacebook>.HasInstance && Singleton<SPFacebook>.Instance.friendsIds != null && Singleton<SPFacebook>.Instance.friendsIds.Count > 0
                && WelrinorSingleton<Dalmelix>.Instance.IsConnected)
            {
                var IdList = new List<string> ();
                foreach (var friendId in Singleton<SPFacebook>.Instance.friendsIds)
                {
                    IdList.Add (GetFbSocialId(friendId));
                }
                // The player's own Facebook id is added, so the player's own map loads along with
                // the friends' maps.
                IdList.Add (GetFbSocialId(WelrinorSingleton<FacebookManager>.Instance.UserId));
                WelrinorSingleton<Dalmelix>.Instance.ScoreLoader.LoadSocialIds(IdList);
			}
		}

		private void OnCrossIdsLoaded()
		{
            if (WelrinorSingleton<WelrinorSPFacebook>.HasInstance && WelrinorSingleton<WelrinorSPFacebook>.Instance.FbCrossIdList != null && WelrinorSingleton<WelrinorSPFacebook>.Instance.FbCrossIdList.Count > 0
                && WelrinorSingleton<Dalmelix>.Instance.IsConnected)
            {
                var CrossPromoList = new List<SocialKey>();
                foreach (var fbCrossId in WelrinorSingleton<WelrinorSPFacebook>.Instance.FbCrossIdList)
                {
                    // Entries for this game are skipped. Each other-game entry becomes a SocialKey
                    // holding the Facebook social id and that game's id.
                    if (fbCrossId.GameId != WelrinorSingleton<Dalmelix>.Instance.GameId)
                    {
                        CrossPromoList.Add(new SocialKey(GetFbSocialId(fbCrossId.FbId), fbCrossId.GameId));
                    }
                }
                WelrinorSingleton<Dalmelix>.Instance.ScoreLoader.LoadCrossUserData(CrossPromoList);
            }
        }

		private bool IsFbMap(DalmelixSocialMap map)
		{
			return map.SocialId.StartsWith (FACEBOOK_PREFIX) ;
		}

		private void SocialIdMapUpdated()
		{
			// FriendIds is cleared in place, but UserIdMap is replaced with a new dictionary, so
			// references taken earlier keep the old contents.
			FriendIds.Clear() ;
			UserIdMap = new Dictionary<string, DalmelixSocialMap>() ;
			foreach (var map in SocialIdMap.Values)
			{
				FriendIds.Add (map.UserId) ;
				// For a repeated user id, the first map wins unless the later one is a Facebook
				// map. Example: "Google.g1" then "Facebook.f1", both for user U1, stores the
				// Facebook map. In the reverse order the Google map is rejected. The result
				// depends on dictionary enumeration order.
				if (UserIdMap.ContainsKey (map.UserId) && !IsFbMap (map))
				{
					WelrinorLog.Info("rejecting map: " + map);
				}
				else
				{
					UserIdMap[map.UserId] = map ;
				}
			}

            WelrinorLog.Info(" SocialIdMapUpdated: MyFriends = " + FriendIds.ToWelrinorString());
			SaveLocal() ;
		}

		/**** Callbacks *****/
		public void SocialMapsLoaded(List<DalmelixSocialMap> friends)
		{
			if (friends != null)
			{
                WelrinorLog.Info(" Friends from dalmelix: " + friends.ToWelrinorString());
				foreach (var friend in friends)
				{
					// A later entry with the same social id replaces the earlier one.
					SocialIdMap[friend.SocialId] = friend ;
				}
				SocialIdMapUpdated();
			}
		}

		public List<DalmelixSocialMap> GetSocialMapsToUpload(bool forceUpload = false)
		{
			var usersToUpload = new List<DalmelixSocialMap>() ;
	        if(Singleton<UM_GameServiceManager>.HasInstance && Singleton<UM_GameServiceManager>.Instance.Player != null)
			{
	            var map = new DalmelixSocialMap {
	                    SocialId = GetNativeSocialId (Singleton<UM_GameServiceManager>.Instance.Player.PlayerId),
	                    UserId = WelrinorSingleton<Dalmelix>.Instance.UserId
	                };
                if (!string.IsNullOrEmpty(Singleton<UM_GameServiceManager>.Instance.Player.Name))
                {
                    map.Name = Singleton<UM_GameServiceManager>.Instance.Player.Name;
                }
				if (Singleton<GooglePlayManager>.HasInstance && !string.IsNullOrEmpty(Singleton<GooglePlayManager>.Instance.currentAccount))
				{
					map.Email = Singleton<GooglePlayManager>.Instance.currentAccount ;
				}
				// Uploaded only when forced, unknown, or when IsSame reports a difference from the
				// stored map.
				if (forceUpload || !SocialIdMap.ContainsKey (map.SocialId) || !SocialIdMap[map.SocialId].IsSame(map))
				{
					usersToUpload.Add (map) ;
				}
			}
	        if(Singleton<SPFacebook>.HasInstance && WelrinorSingleton<FacebookManager>.HasInstance && !string.IsNullOrEmpty(WelrinorSingleton<FacebookManager>.Instance.UserId) && Singleton<SPFacebook>.Instance.userInfo != null)
			{
				var map = new DalmelixSocialMap { 
					SocialId = GetFbSocialId (WelrinorSingleton<FacebookManager>.Instance.UserId),
					UserId = WelrinorSingleton<Dalmelix>.Instance.UserId
				} ;
				if (!string.IsNullOrEmpty(Singleton<SPFacebook>.Instance.userInfo.Name))
				{
					map.Name = Singleton<SPFacebook>.Instance.userInfo.Name ;
				}
				if (!string.IsNullOrEmpty(Singleton<SPFacebook>.Instance.userInfo.Email))
				{
					map.Email = Singleton<SPFacebook>.Instance.userInfo.Email ;
				}
                var photoUrl = WelrinorSingleton<WelrinorSPFacebook>.Instance.GetProfilePicUrl(Singleton<SPFacebook>.Instance.userInfo);
                if (!string.IsNullOrEmpty(photoUrl))
				{
					map.PhotoUrl = photoUrl ;
				}
				if (forceUpload || !SocialIdMap.ContainsKey (map.SocialId) || !SocialIdMap[map.SocialId].IsSame(map))
				{
					usersToUpload.Add (map) ;
				}
			}

			// The maps offered for upload are merged locally right away, before any save result,
			// so the next call compares against them.
			SocialMapsLoaded (usersToUpload) ;
			return usersToUpload ;
		}

        #region Data access

		private void ReadLocal()
		{
            // A missing key gives an empty map, and the derived sets are rebuilt from it.
            SocialIdMap = WelrinorJsonConvert.DeserializeObscuredPrefs<Dictionary<string, DalmelixSocialMap>>(PP_KEY, new Dictionary<string, DalmelixSocialMap>());
			SocialIdMapUpdated() ;
		}

		private void SaveLocal()
		{
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString(PP_KEY, WelrinorJsonConvert.SerializeObject(SocialIdMap, string.Empty));
		}

        private void DeleteLocal()
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.DeleteKey(PP_KEY);
            SocialIdMap = new Dictionary<string, DalmelixSocialMap>();
            // Rebuilding after the delete empties FriendIds and UserIdMap and saves the empty map.
            SocialIdMapUpdated();
         }
		
        public string GetFbSocialId(string id)
		{
			return FACEBOOK_PREFIX + id ;
		}

		private string GetTwitterSocialId(string id)
		{
			return TWITTER_PREFIX + id ;
		}

		private string GetNativeSocialId(string id)
		{
			return GOOGLE_PREFIX + id ;
		}

        private string GetUserId(string key)
		{
			// Returns null for a social id that is not in the map.
			if (SocialIdMap.ContainsKey (key))
			{
				return SocialIdMap [key].UserId ;
			}
			return null ;
		}
		#endregion
	}
}
