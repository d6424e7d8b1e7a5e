/*
 * Builds the friends leaderboard. Initialize collects friends from the Dalmelix social map,
 * scoring each by a per-level score or a clamped max level, drops those too far behind, sorts
 * them, marks the leader and appends randomly picked invitable Facebook friends. Rows are pooled
 * in spawnedFriends and filled by a coroutine, while the player's own photo is downloaded
 * separately, and DataRefreshed notifies listeners after each rebuild or photo. Login,
 * friend-list, user-data, game-service and data-load events all lead to Activate or
 * DownloadMyImage, and Show waits for Facebook user info before choosing a gender-based
 * background.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Welrinor;
using Welrinor.Dalmelix;
using GUIAnimator;
using SA.Common.Pattern;
using UnityEngine.SceneManagement;

public class DalmelixLBCanvas : WelrinorSingletonSafe<DalmelixLBCanvas> {

	/// <summary>
	/// Starts as an empty delegate so it can be invoked without a null check even when nothing has
	/// subscribed.
	/// </summary>
	public static System.Action DataRefreshed = () => {};
	/// <summary>
	/// While this is true, friends with a score of 0 still enter the list.
	/// </summary>
	static bool ADD_ZERO_SCORE = true;
	const int MAX_GAP_LEVEL = 100;

	[HideInInspector]
	public Texture2D MyPhoto;
	
	[HideInInspector]
	public bool IsFbPhoto;

	public DalmelixLBFriendUI friendPrefab;
	public GameObject BG;
	public Transform parent;
	public Transform connectFbButton;
	public ScrollRect myScrollBar;

	[SerializeField]
	Canvas fbCanvas;

	public GameObject backGround;
	public GameObject backGroundPink;
	public GameObject backGroundBlue;

	public List<DalmelixLBFriend> LevelScoreList = new List<DalmelixLBFriend>();
	public List<DalmelixLBFriendUI> spawnedFriends = new List<DalmelixLBFriendUI>();

	void Awake()
	{
		base.Awake();
		if(myScrollBar == null)
		{
			myScrollBar = GetComponentInChildren<ScrollRect>();
		}
		
		// Each handler is removed before it is added so repeated Awake calls never register it
		// twice; OnDestroy removes them all again.
		FacebookManager.OnLogin -= Activate;
		FacebookManager.OnLogin += Activate;
		
		WelrinorSPFacebook.OnInvitableFriendsLoaded -= ActivateFb;
		WelrinorSPFacebook.OnInvitableFriendsLoaded += ActivateFb;
		
		SPFacebook.OnUserDataRequestCompleteAction -= ActivateFbRes;
		SPFacebook.OnUserDataRequestCompleteAction += ActivateFbRes;
		
		UM_GameServiceManager.OnPlayerConnected -= DownloadMyImage;
		UM_GameServiceManager.OnPlayerConnected += DownloadMyImage;
		
		Dalmelix.OnDataLoaded -= Activate;
		Dalmelix.OnDataLoaded += Activate;
	}
	
	void OnEnable()
	{
		if(Dalmelix.HasInstance && !Dalmelix.Instance.ENABLED)
		{
			gameObject.SetActive(false);
			return;
		}
		
		Activate();
		DownloadMyImage();
		// Vector2.right sets horizontal position 1 and vertical position 0, scrolling to the right
		// end and the bottom.
		myScrollBar.normalizedPosition = Vector2.right;
	}
	
	void OnDestroy()
	{
		FacebookManager.OnLogin -= Activate;
		WelrinorSPFacebook.OnInvitableFriendsLoaded -= ActivateFb;
		SPFacebook.OnUserDataRequestCompleteAction -= ActivateFbRes;
		UM_GameServiceManager.OnPlayerConnected -= DownloadMyImage;
		Dalmelix.OnDataLoaded -= Activate;
	}
	
	void DownloadMyImage()
	{
		// Event handlers can fire after the component is destroyed, which Unity reports as equal
		// to null.
		if(this == null)
		{
			return;
		}
		
		// Facebook user info takes priority; the native game-service photo is used only when no
		// Facebook user is loaded.
		if(Singleton<SPFacebook>.HasInstance && Singleton<SPFacebook>.Instance.userInfo != null)
		{
			IsFbPhoto = true;
			WelrinorSPFacebook.Instance.LoadFbUserPhoto(Singleton<SPFacebook>.Instance.userInfo, PhotoDownloaded, true);
		}
		else if(Singleton<UM_GameServiceManager>.HasInstance && WelrinorSingleton<LoginManager>.HasInstance && Singleton<UM_GameServiceManager>.Instance.IsConnected && Singleton<UM_GameServiceManager>.Instance.Player != null)
		{
			IsFbPhoto = false;
			LoginManager.Instance.LoadNativeUserPhoto(Singleton<UM_GameServiceManager>.Instance.Player, PhotoDownloaded);
		}
	}
	
	void PhotoDownloaded(Texture2D photo)
	{
		if(this != null && DownloadImage.Instance.IsValidTex2D(photo))
		{
			MyPhoto = photo;
			DataRefreshed();
		}
	}
	
	void ActivateFbRes(FB_Result unused)
	{
		ActivateFb();
	}
	
	void ActivateFb()
	{
		if(this == null || !FacebookManager.HasInstance)
		{
			return;
		}
		
		DownloadMyImage();
		Activate();
	}
	
	void Activate()
	{
		if(this == null || !FacebookManager.HasInstance)
		{
			return;
		}
		
		// The prefab itself stays hidden as a template, and the background and connect button are
		// shown again only when rows or a missing permission call for them.
		friendPrefab.gameObject.SetActive(false);
		BG.gameObject.SetActive(false);
		connectFbButton.gameObject.SetActive(false);
		
		if(Dalmelix.Instance.IsInitialized)
		{
			// When the active scene's build index is 3, the max-level board is always shown
			// instead of a per-level one.
			Initialize(LevelSelectController.QueuedLevel, SceneManager.GetActiveScene().buildIndex == 3);
		}
		else if(!FacebookManager.Instance.HasGrantedFriendsPermissions)
		{
			connectFbButton.gameObject.SetActive(true);
		}
	}
	
	void Clean()
	{
		foreach(var friend in spawnedFriends)
		{
			friend.gameObject.SetActive(false);
		}
		LevelScoreList.Clear();
	}
	
	/// <summary>
	/// Rebuilds LevelScoreList from scratch; a level outside 1 to 4000 forces the max-level board,
	/// whose lookups use level 0.
	/// </summary>
	void Initialize(int levelId, bool highLevelLB = false)
	{
		Clean();
		
		if(levelId <= 0 || levelId > 4000)
		{
			highLevelLB = true;
		}
		
		levelId = highLevelLB ? 0 : levelId;
		
		foreach(var fbId in Dalmelix.Instance.SocialMapManager.FriendIds)
		{
			// On the max-level board each score is the friend's max level clamped to 1..4000, so a
			// stored 0 becomes 1; otherwise it is the friend's score on levelId.
			long score = highLevelLB ? (long)Mathf.Clamp(Dalmelix.Instance.ScoreManager.GetUserMaxLevelScore(fbId),1f,4000f) : Dalmelix.Instance.ScoreManager.GetScore(fbId, levelId);
			if(fbId == Dalmelix.Instance.UserId)
			{
				// For the player's own entry, the locally saved value wins when it is higher than
				// the server's.
				long my_score = highLevelLB ? Mathf.Clamp(LevelPlayerPrefs.GetMaxUnlockedLevel(),1,4000) : LevelPlayerPrefs.GetScore(levelId);
				score = System.Math.Max(score, my_score);
			}
			
			if(ADD_ZERO_SCORE || score > 0)
			{
				if(Dalmelix.Instance.SocialMapManager.UserIdMap.ContainsKey(fbId))
				{
					DalmelixLBFriend friend = new DalmelixLBFriend(Dalmelix.Instance.SocialMapManager.UserIdMap[fbId], score);
					// Drops friends more than 100 levels behind the shown level. For example,
					// levelId 250 with a friend at max level 120 gives 130, so that friend is
					// skipped.
					if(levelId - friend.GetMaxLevel() <= MAX_GAP_LEVEL)
					{
						LevelScoreList.Add(friend);
					}
				}
			}
		}
		
		// Sorts by score, highest first, and breaks ties by putting the higher max level first.
		LevelScoreList.Sort(delegate(DalmelixLBFriend f1, DalmelixLBFriend f2) 
		{
			if(f2.Score == f1.Score)
				return f2.GetMaxLevel().CompareTo(f1.GetMaxLevel());
			else
				return f2.Score.CompareTo(f1.Score);
		});
		
		if(LevelScoreList.Count > 0)
		{
			LevelScoreList[0].IsTopRanker = true;
		}
		
		// Asks for enough invitable friends to reach 6 rows, but never fewer than 2: 1 ranked
		// friend gets 5 invitables, 9 ranked friends get 2.
		var invitableFriends = AddInvitableFriends(System.Math.Max(2, 6 - LevelScoreList.Count));
		if(invitableFriends != null && invitableFriends.Count > 0)
		{
			for(var i = 0; i < invitableFriends.Count; i++)
			{
				LevelScoreList.Add(invitableFriends[i]);
			}
		}
		
		// Coroutines cannot start on an inactive object, so rows are only spawned while it is
		// active; OnEnable calls Activate again later.
		if(gameObject.activeInHierarchy)
		{
			StartCoroutine(SpawnToLeaderboard(LevelScoreList));
		}
		
		DataRefreshed();
	}
	
	/// <summary>
	/// Draws random picks from the invitable list, skipping any id already drawn, until max
	/// distinct friends are collected or the count of invitable friends is reached.
	/// </summary>
	List<DalmelixLBFriend> AddInvitableFriends(int max)
	{
		List<DalmelixLBFriend> invitables = new List<DalmelixLBFriend>();
		if(WelrinorSPFacebook.HasInstance && WelrinorSPFacebook.Instance.WelrinorInvitableFriends != null && WelrinorSPFacebook.Instance.WelrinorInvitableFriends.Count > 0)
		{
			var addCount = 0;
			while(addCount < max && addCount < WelrinorSPFacebook.Instance.WelrinorInvitableFriends.Count)
			{
				var invitableInfo = WelrinorRandom.pickRandom(WelrinorSPFacebook.Instance.WelrinorInvitableFriendsList, System.Math.Max(10, max));
				if(!IsFriendAlreadyInList(invitables, invitableInfo.Id))
				{
					invitables.Add(new DalmelixLBFriend(invitableInfo.Id, invitableInfo.Name, WelrinorSPFacebook.Instance.GetProfilePicUrl(invitableInfo)));
					addCount++;
				}
			}
		}
		
		return invitables;
	}
	
	bool IsFriendAlreadyInList(List<DalmelixLBFriend> list, string newUserId)
	{
		for(int i = 0; i < list.Count; i++)
		{
			if(newUserId == list[i].GetFbId())
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Waits for enough pooled rows, then fills them in order and hides the leftover rows.
	/// </summary>
	IEnumerator SpawnToLeaderboard(List<DalmelixLBFriend> friendList)
	{
		yield return StartCoroutine(EnsureNumSpawned(friendList.Count));
		
		int i = 0;
		foreach(var fUi in spawnedFriends)
		{
			if(i < friendList.Count)
				Set(fUi, friendList[i++]);
			else
				fUi.gameObject.SetActive(false);
		}
	}
	
	IEnumerator EnsureNumSpawned(int spawnCount)
	{
		var numSpawn = spawnCount - spawnedFriends.Count;
		while(numSpawn > 0)
		{
			var friendUI = Instantiate(friendPrefab);
			friendUI.transform.SetParent(parent,false);
			spawnedFriends.Add(friendUI);
			numSpawn--;
			// Pauses 0.2 s whenever the remaining count reaches a multiple of 6; spawning 14 rows
			// pauses after the 2nd, 8th and 14th.
			if(numSpawn % 6 == 0)
				yield return new WaitForSeconds(.2f);
		}
	}
	
	void Set(DalmelixLBFriendUI friendUI, DalmelixLBFriend friend)
	{
		BG.gameObject.SetActive(true);
		friendUI.gameObject.SetActive(true);
		friendUI.Initialize(friend);
	}
	
	public void SetCanvasOrder(int order)
	{
		fbCanvas.sortingOrder = order;
	}
	
	
	/// <summary>
	/// Runs the callback at once when Facebook user info exists, otherwise after it appears; the
	/// background is updated first either way.
	/// </summary>
	public void Show(System.Action callback)
	{
		if(Singleton<SPFacebook>.Instance.userInfo == null)
		{
			StartCoroutine(_ShowWhenDataLoaded(callback));
		}
		else
		{
			UpdateBg();
			callback();
		}
	}

	IEnumerator _ShowWhenDataLoaded(System.Action callback)
	{
		yield return new WaitWhile(() => Singleton<SPFacebook>.Instance.userInfo == null);
		UpdateBg();
		callback();
	}

	void UpdateBg()
	{
		// Blue is shown for male and pink for female, and the neutral background is hidden in
		// every case, so any other gender leaves none shown.
		backGroundBlue.gameObject.SetActive(Singleton<SPFacebook>.Instance.userInfo.Gender == FB_Gender.Male);
		backGroundPink.gameObject.SetActive(Singleton<SPFacebook>.Instance.userInfo.Gender == FB_Gender.Female);
		backGround.gameObject.SetActive(false);
	}

}

#region Helper Classes
/// <summary>
/// Holds one leaderboard entry, either a ranked friend from the social map or an invitable Facebook
/// friend; the SocialId prefix decides which platform id it carries.
/// </summary>
public class DalmelixLBFriend {
	public DalmelixLBFriend(DalmelixSocialMap map, long score) {
		this.SocialId = map.SocialId;
		this.UserId = map.UserId;
		this.Name = map.Name;
		this.PhotoUrl = map.PhotoUrl;
		this.Score = score;
		this.IsInvitable = false;
		this.IsTopRanker = false;
	}

	/// <summary>
	/// Invitable entries get a Facebook-prefixed SocialId and an empty UserId, so GetFbId still
	/// returns the token.
	/// </summary>
	public DalmelixLBFriend(string invitableToken, string name, string photoUrl)
	{
		this.SocialId = "Facebook."+invitableToken;
		this.UserId = string.Empty;
		this.Name = name;
		this.PhotoUrl = photoUrl;
		this.Score = int.MaxValue;		//Saving this as the score of an invitable friend is messy, and they really don't need to be sorted since they're sorted at the end of the friends list.
		this.IsInvitable = true;
		this.IsTopRanker = false;
	}
	
	public long Score {get;set;}
	public string SocialId {get; set;}
	public string UserId { get; set; }
	public string Name {get; set;}
	public string PhotoUrl {get; set;}
	public bool IsInvitable {get; set;}
	public bool IsTopRanker {get; set;}
	
	/// <summary>
	/// For the player this takes the locally unlocked level minus one, so unlocked 42 gives 41, and
	/// keeps the larger of that and the server's max-level score; without Dalmelix it returns 0.
	/// </summary>
	public long GetMaxLevel()
	{
		if(Dalmelix.HasInstance)
		{
			long level = 0;
			if(UserId == Dalmelix.Instance.UserId)
			{
				level = LevelPlayerPrefs.GetMaxUnlockedLevel() - 1;
			}
			
			return System.Math.Max(level, Dalmelix.Instance.ScoreManager.GetUserMaxLevelScore(UserId));
		}
		
		return 0;
	}
	
	
	
	public bool IsFbUser()
	{
		return SocialId.StartsWith("Facebook.");
	}
	
	/// <summary>
	/// Strips the "Facebook." prefix, so "Facebook.123" gives "123"; any other id gives an empty
	/// string.
	/// </summary>
	public string GetFbId()
	{
		if(IsFbUser())
			return SocialId.Substring("Facebook.".Length);
		else
			return string.Empty;
	}
	
	public bool IsNativeUser()
	{
		return SocialId.StartsWith("Google.");
	}
	
	public string GetNativeId()
	{
		if(IsNativeUser())
			return SocialId.Substring("Google.".Length);
		else 
			return string.Empty;
	}
	
	/// <summary>
	/// Tries a known photo URL first, then Facebook user info (own, then friend, then invitable),
	/// then the native game-service player. If all of these fail it reports null so the caller can
	/// show the name instead.
	/// </summary>
	public void LoadPhoto(System.Action<Texture2D> downloaded)
	{
		if(!string.IsNullOrEmpty(PhotoUrl))
		{
			DownloadImage.Instance.Download(PhotoUrl, downloaded, !IsInvitable);
		}
		else
		{
			var fbId = GetFbId();
			if(!string.IsNullOrEmpty(fbId))
			{
				FB_UserInfo fUserInfo = null;
				bool cache = false;
				if(fbId == Singleton<SPFacebook>.Instance.UserId)
				{
					fUserInfo = Singleton<SPFacebook>.Instance.userInfo;
				}
				else if(Singleton<SPFacebook>.Instance.friends.ContainsKey(fbId))
				{
					fUserInfo = Singleton<SPFacebook>.Instance.GetFriendById(fbId);
				}
				else if(WelrinorSPFacebook.Instance.WelrinorInvitableFriends.ContainsKey(fbId))
				{
					fUserInfo = WelrinorSPFacebook.Instance.WelrinorInvitableFriends[fbId];
					cache = true;
				}
				
				if(fUserInfo != null)
				{
					WelrinorSPFacebook.Instance.LoadFbUserPhoto(fUserInfo, downloaded, !cache);
					return;
				}
			}
			
			var nativeUserId = GetNativeId();
			if(!string.IsNullOrEmpty(nativeUserId))
			{
				var player = UM_GameServiceManager.Instance.GetPlayer(nativeUserId);
				if(player != null)
				{
					LoginManager.Instance.LoadNativeUserPhoto(player, downloaded);
					return;
				}
			}
			
			downloaded(null);
		}
	}
	
	public override string ToString ()
	{
		return string.Format ("[DalmelixLBFriend: Score={0}, SocialId={1}, UserId={2}, Name={3}, PhotoUrl={4}]", Score, SocialId, UserId, Name, PhotoUrl);
	}
}
#endregion
