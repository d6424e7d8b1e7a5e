// Stand-in for Stan's Assets Twitter (SPTwitter): signing in succeeds on a later frame as the user the
// STUB_USER setting names ("id:name") and fails when it is unset; posts are kept in memory (stand-in
// API: SPTwitter.Instance.Posts) and logged.
using System;
using System.Collections.Generic;
using SA.Common;
using SA.Common.Models;
using SA.Common.Pattern;
using UnityEngine;

public class TwitterUserInfo
{
	public string id;
	public string screen_name;
}

public class TWResult : Result
{
	internal TWResult(string error) : base(error != null ? new Error(1, error) : null) { }
}

public class SPTwitter : Singleton<SPTwitter>
{
	public static event Action<TWResult> OnAuthCompleteAction = delegate { };
	public static event Action<TWResult> OnPostingCompleteAction = delegate { };

	/// <summary>Stand-in API: the statuses posted, in order.</summary>
	public readonly List<string> Posts = new List<string>();

	public bool IsAuthed { get; private set; }
	public TwitterUserInfo userInfo { get; private set; }

	/// <summary>Starts the SDK; no earlier session is kept on this machine.</summary>
	public void Init()
	{
		Debug.Log("[Twitter] init");
	}

	public void AuthenticateUser()
	{
		StandIn.Later(() =>
		{
			string id, name;
			if (StandIn.TryGetUser(out id, out name))
			{
				IsAuthed = true;
				userInfo = new TwitterUserInfo { id = id, screen_name = name };
				Debug.Log("[Twitter] signed in as " + id + " (" + name + ")");
				OnAuthCompleteAction(new TWResult(null));
			}
			else
			{
				Debug.Log("[Twitter] sign-in failed: no user (STUB_USER unset)");
				OnAuthCompleteAction(new TWResult("Sign-in failed: no Twitter user on this machine"));
			}
		});
	}

	public void Post(string status)
	{
		StandIn.Later(() =>
		{
			if (!IsAuthed)
			{
				OnPostingCompleteAction(new TWResult("Not signed in"));
				return;
			}
			Posts.Add(status);
			Debug.Log("[Twitter] " + userInfo.screen_name + " posted: " + status);
			OnPostingCompleteAction(new TWResult(null));
		});
	}
}
