// The Facebook stand-in's own API (not part of the real SDK): the in-memory Facebook that the Graph,
// request and share calls of Facebook.Unity work on. Tests or the host add the signed-in user's
// friends (playing and invitable) and the requests sent to them; requests and posts the game makes
// land here too. The state lives on a hidden object, so a fresh engine state (every object destroyed)
// starts an empty Facebook.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FBStandIn
	{
		public class User
		{
			public string Id;
			public string Name;

			public User(string id, string name)
			{
				Id = id;
				Name = name;
			}

			internal object ToGraph()
			{
				return new { id = Id, name = Name };
			}
		}

		/// <summary>An app request: ActionType "send" (a gift), "askfor" (asks for one) or null (an invite).</summary>
		public class Request
		{
			public string Id = "req" + Guid.NewGuid().ToString("N").Substring(0, 12);
			public string FromId;
			public string FromName;
			public string ToId;
			public string Message;
			public string Title;
			public string Data;
			public string ActionType;
			public string ObjectId;
			public DateTime CreatedTime = DateTime.UtcNow;

			internal object ToGraph()
			{
				return new
				{
					id = Id,
					from = new { id = FromId, name = FromName },
					to = new { id = ToId },
					message = Message,
					data = Data,
					action_type = ActionType,
					@object = ObjectId == null ? null : new { id = ObjectId },
					created_time = CreatedTime.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'+0000'", CultureInfo.InvariantCulture),
				};
			}
		}

		/// <summary>A link shared or posted to a feed (ToId is the feed's owner).</summary>
		public class Post
		{
			public string Id;
			public string FromId;
			public string ToId;
			public string Link;
			public string Title;
			public string Description;
			public string Picture;
		}

		/// <summary>The signed-in user's friends who play the game.</summary>
		public static List<User> Friends { get { return State.friends; } }

		/// <summary>The signed-in user's friends who do not play it yet (their Id is the invite token).</summary>
		public static List<User> InvitableFriends { get { return State.invitableFriends; } }

		/// <summary>All app requests, sent by the game or to the signed-in user.</summary>
		public static List<Request> Requests { get { return State.requests; } }

		public static List<Post> Posts { get { return State.posts; } }

		static FacebookState state;

		internal static FacebookState State
		{
			get
			{
				if (state == null)
				{
					var go = new GameObject("FacebookStandIn");
					go.hideFlags = HideFlags.HideInHierarchy;
					UnityEngine.Object.DontDestroyOnLoad(go);
					state = go.AddComponent<FacebookState>();
				}
				return state;
			}
		}
	}

	internal class FacebookState : MonoBehaviour
	{
		internal AccessToken token;
		internal FBStandIn.User me;
		internal List<string> permissions = new List<string>();
		internal int lastId;
		internal readonly List<FBStandIn.User> friends = new List<FBStandIn.User>();
		internal readonly List<FBStandIn.User> invitableFriends = new List<FBStandIn.User>();
		internal readonly List<FBStandIn.Request> requests = new List<FBStandIn.Request>();
		internal readonly List<FBStandIn.Post> posts = new List<FBStandIn.Post>();
	}
}
