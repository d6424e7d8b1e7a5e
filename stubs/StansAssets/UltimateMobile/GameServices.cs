// Stand-in for Stan's Assets Ultimate Mobile game services (UM_GameServiceManager, UM_Player, UM_Result,
// UM_Score). Sign-in succeeds on a later frame as the user STUB_USER names ("id:name") and fails when it
// is unset. Friends (stand-in API: UM_GameServiceManager.Instance.StandInFriends, filled by tests or the host),
// achievements and leaderboard scores are kept in memory; the native UIs are logged and recorded.
using System;
using System.Collections.Generic;
using SA.Common;
using SA.Common.Pattern;
using UnityEngine;

public enum UM_TimeSpan
{
	ALL_TIME,
}

public enum UM_CollectionType
{
	FRIENDS,
}

public class UM_Result
{
	public bool IsSucceeded { get; private set; }
	public string Error { get; private set; }

	internal UM_Result(string error)
	{
		Error = error;
		IsSucceeded = error == null;
	}
}

public class UM_Score
{
	public long LongScore { get; internal set; }
}

public class UM_Player
{
	public string PlayerId { get; private set; }
	public string Name { get; private set; }
	public Texture2D SmallPhoto { get; private set; }

	public event Action<Texture2D> SmallPhotoLoaded = delegate { };

	public UM_Player(string playerId, string name)
	{
		PlayerId = playerId;
		Name = name;
	}

	/// <summary>The photo is art this stand-in does not have: a blank placeholder, on a later frame.</summary>
	public void LoadSmallPhoto()
	{
		StandIn.Later(() =>
		{
			if (SmallPhoto == null)
			{
				SmallPhoto = new Texture2D(96, 96);
				SmallPhoto.name = PlayerId + " photo";
			}
			SmallPhotoLoaded(SmallPhoto);
		});
	}
}

public class UM_GameServiceManager : Singleton<UM_GameServiceManager>
{
	public static event Action OnPlayerConnected = delegate { };
	public static event Action OnPlayerDisconnected = delegate { };
	public static event Action<UM_Result> ActionFriendsListLoaded = delegate { };

	/// <summary>Stand-in API: the signed-in user's friends on the game service. Nothing is invented;
	/// tests or the host add them.</summary>
	public readonly List<UM_Player> StandInFriends = new List<UM_Player>();

	/// <summary>Stand-in API: the native UIs asked for, in order ("Achievements", "Leaderboards",
	/// "Leaderboard:&lt;id&gt;").</summary>
	public readonly List<string> ShownUI = new List<string>();

	public bool IsConnected { get; private set; }
	public UM_Player Player { get; private set; }
	public List<string> FriendsList { get; private set; } = new List<string>();

	readonly Dictionary<string, int> achievementProgress = new Dictionary<string, int>();
	readonly Dictionary<string, long> scores = new Dictionary<string, long>();

	public void Connect()
	{
		StandIn.Later(() =>
		{
			string id, name;
			if (StandIn.TryGetUser(out id, out name))
			{
				Player = new UM_Player(id, name);
				IsConnected = true;
				Debug.Log("[UM game services] signed in as " + id + " (" + name + ")");
				OnPlayerConnected();
			}
			else
			{
				Player = null;
				IsConnected = false;
				Debug.Log("[UM game services] sign-in failed: no user (STUB_USER unset)");
				OnPlayerDisconnected();
			}
		});
	}

	public void LoadFriends()
	{
		StandIn.Later(() =>
		{
			if (!IsConnected)
			{
				ActionFriendsListLoaded(new UM_Result("Not signed in"));
				return;
			}
			FriendsList = StandInFriends.ConvertAll(f => f.PlayerId);
			ActionFriendsListLoaded(new UM_Result(null));
		});
	}

	/// <summary>Takes the friend ids the game kept from an earlier load and reports them loaded.</summary>
	public void FriendsLoadedFromCache(List<string> friends)
	{
		FriendsList = friends ?? new List<string>();
		ActionFriendsListLoaded(new UM_Result(friends == null ? "No cached friends" : null));
	}

	public UM_Player GetPlayer(string playerId)
	{
		if (Player != null && Player.PlayerId == playerId)
			return Player;
		return StandInFriends.Find(f => f.PlayerId == playerId);
	}

	public int GetAchievementProgress(string achievementId)
	{
		int progress;
		return achievementProgress.TryGetValue(achievementId, out progress) ? progress : 0;
	}

	public void UnlockAchievement(string achievementId)
	{
		if (!IsConnected)
			return;
		achievementProgress[achievementId] = 100;
		Debug.Log("[UM game services] achievement unlocked: " + achievementId);
	}

	public void RevealAchievement(string achievementId)
	{
		if (!IsConnected)
			return;
		Debug.Log("[UM game services] achievement revealed: " + achievementId);
	}

	public void SubmitScore(string leaderboardId, long score, long context)
	{
		if (!IsConnected)
			return;
		long best;
		if (!scores.TryGetValue(leaderboardId, out best) || score > best)
			scores[leaderboardId] = score;
		Debug.Log("[UM game services] score " + score + " submitted to " + leaderboardId);
	}

	public UM_Score GetCurrentPlayerScore(string leaderboardId, UM_TimeSpan span, UM_CollectionType collection)
	{
		long score;
		if (!IsConnected || !scores.TryGetValue(leaderboardId, out score))
			return null;
		return new UM_Score { LongScore = score };
	}

	public void ShowAchievementsUI()
	{
		ShowUI("Achievements");
	}

	public void ShowLeaderBoardsUI()
	{
		ShowUI("Leaderboards");
	}

	public void ShowLeaderBoardUI(string leaderboardId)
	{
		ShowUI("Leaderboard:" + leaderboardId);
	}

	void ShowUI(string ui)
	{
		ShownUI.Add(ui);
		Debug.Log("[UM game services] show " + ui + " UI");
	}
}
