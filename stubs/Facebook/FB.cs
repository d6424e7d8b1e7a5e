// Stand-in for the Facebook SDK for Unity (Facebook.Unity): a plain sign-in service. Logging in
// succeeds on a later frame as the user the STUB_USER setting names ("id:name") and fails when it is
// unset. Graph calls are answered from the in-memory user, friends and requests (FBStandIn, filled by
// tests or the host; nothing is invented); a Graph path the stand-in doesn't know fails with an error.
// Requests, shares and feed posts are kept in memory. Every answer comes on a later frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE,
	}

	public enum OGActionType
	{
		SEND,
		ASKFOR,
	}

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IShareResult : IResult
	{
		string PostId { get; }
	}

	public interface IAppRequestResult : IResult
	{
		string RequestID { get; }
		IEnumerable<string> To { get; }
	}

	public class AccessToken
	{
		public string UserId { get; private set; }
		public string TokenString { get; private set; }

		internal AccessToken(string userId, string tokenString)
		{
			UserId = userId;
			TokenString = tokenString;
		}

		public static AccessToken CurrentAccessToken
		{
			get { return FBStandIn.State.token; }
		}
	}

	internal class FBResult : IGraphResult, IShareResult, IAppRequestResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }
		public string PostId { get; set; }
		public string RequestID { get; set; }
		public IEnumerable<string> To { get; set; }

		public static FBResult Failed(string error)
		{
			return new FBResult { Error = error, RawResult = JsonConvert.SerializeObject(new { error = new { message = error, type = "OAuthException" } }) };
		}
	}

	public static class FB
	{
		public static bool IsLoggedIn { get { return FBStandIn.State.token != null; } }

		internal static void Init(Action onInitComplete)
		{
			Later(onInitComplete);
		}

		/// <summary>Signs in as STUB_USER with the given permissions; the callback gets null or the error.</summary>
		internal static void LogIn(IEnumerable<string> permissions, Action<string> onDone)
		{
			var granted = permissions.ToList();
			Later(() =>
			{
				var state = FBStandIn.State;
				string value = Environment.GetEnvironmentVariable("STUB_USER");
				if (string.IsNullOrEmpty(value))
				{
					Debug.Log("[Facebook] login failed: no user (STUB_USER unset)");
					onDone("Login failed: no Facebook user on this machine");
					return;
				}
				int colon = value.IndexOf(':');
				state.me = new FBStandIn.User(colon < 0 ? value : value.Substring(0, colon), colon < 0 ? value : value.Substring(colon + 1));
				// The token string here is a hex SHA-256 hash of the user id with a fixed prefix,
				// so the same id always gets the same token; the SDK's tokens are issued by
				// Facebook when the user logs in instead.
				state.token = new AccessToken(state.me.Id, TokenFor(state.me.Id));
				state.permissions = granted;
				Debug.Log("[Facebook] logged in as " + state.me.Id + " (" + state.me.Name + ")");
				onDone(null);
			});
		}

		internal static void LogOut()
		{
			var state = FBStandIn.State;
			state.token = null;
			state.me = null;
			state.permissions = new List<string>();
			Debug.Log("[Facebook] logged out");
		}

		/// <summary>The same user always gets the same token.</summary>
		static string TokenFor(string userId)
		{
			using (var sha = SHA256.Create())
			{
				var hash = sha.ComputeHash(Encoding.UTF8.GetBytes("facebook-user:" + userId));
				return "EAA" + string.Concat(hash.Select(b => b.ToString("x2")));
			}
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			FBResult result = Graph(query, method);
			if (result.Error != null)
				Debug.LogWarning("[Facebook] Graph " + method + " " + query + ": " + result.Error);
			Deliver(callback, result);
		}

		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
			int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
		{
			// The filters, excludeIds and maxRecipients arguments are ignored here, unlike the
			// SDK, which hands them to its request dialog.
			Deliver(callback, Request(message, null, null, to, data, title));
		}

		public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data, string title,
			FacebookDelegate<IAppRequestResult> callback)
		{
			Deliver(callback, Request(message, actionType == OGActionType.SEND ? "send" : "askfor", objectId, to, data, title));
		}

		public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
		{
			// The link is posted at once, with no share dialog in which the user could edit or
			// cancel it, unlike the SDK.
			Deliver(callback, Post(null, contentURL, contentTitle, contentDescription, photoURL));
		}

		public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture,
			string mediaSource, FacebookDelegate<IShareResult> callback)
		{
			// mediaSource is ignored, and linkCaption is kept only when linkDescription is empty;
			// the SDK passes each field to its feed dialog instead.
			Deliver(callback, Post(toId, link, linkName, string.IsNullOrEmpty(linkDescription) ? linkCaption : linkDescription, picture));
		}

		static FBResult Request(string message, string actionType, string objectId, IEnumerable<string> to, string data, string title)
		{
			var state = FBStandIn.State;
			if (state.token == null)
				return FBResult.Failed("An active access token must be used to send requests.");
			var recipients = to == null ? new List<string>() : to.Where(id => !string.IsNullOrEmpty(id)).ToList();
			// An empty or missing recipient list comes back as a cancelled dialog here, whereas
			// the SDK opens its request dialog and lets the user pick friends there.
			if (recipients.Count == 0)
			{
				Debug.Log("[Facebook] request dialog closed: no recipient chosen");
				return new FBResult { Cancelled = true, RawResult = "{\"cancelled\":true}" };
			}
			string requestId = (++state.lastId).ToString();
			foreach (var recipient in recipients)
			{
				state.requests.Add(new FBStandIn.Request
				{
					Id = requestId + "_" + recipient,
					FromId = state.me.Id,
					FromName = state.me.Name,
					ToId = recipient,
					Message = message,
					Title = title,
					Data = data,
					ActionType = actionType,
					ObjectId = objectId,
				});
			}
			Debug.Log("[Facebook] request " + requestId + " (" + (actionType ?? "invite") + " " + objectId + ") to " + string.Join(",", recipients) + ": " + message);
			return new FBResult
			{
				RequestID = requestId,
				To = recipients,
				RawResult = JsonConvert.SerializeObject(new { request = requestId, to = recipients }),
			};
		}

		static FBResult Post(string toId, Uri link, string title, string description, Uri picture)
		{
			var state = FBStandIn.State;
			if (state.token == null)
				return FBResult.Failed("An active access token must be used to share.");
			var post = new FBStandIn.Post
			{
				Id = state.me.Id + "_" + (++state.lastId),
				FromId = state.me.Id,
				ToId = string.IsNullOrEmpty(toId) ? state.me.Id : toId,
				Link = link != null ? link.ToString() : null,
				Title = title,
				Description = description,
				Picture = picture != null ? picture.ToString() : null,
			};
			state.posts.Add(post);
			Debug.Log("[Facebook] post " + post.Id + " on " + post.ToId + "'s feed: " + title + " " + post.Link);
			return new FBResult { PostId = post.Id, RawResult = JsonConvert.SerializeObject(new { id = post.Id }) };
		}

		static FBResult Graph(string query, HttpMethod method)
		{
			var state = FBStandIn.State;
			if (state.token == null)
				return FBResult.Failed("An active access token must be used to query information about the current user.");
			string[] parts = (query ?? string.Empty).Split(new[] { '?' }, 2);
			string path = parts[0].Trim('/');
			// Only the limit and excluded_ids query parameters are read here; any other parameter,
			// such as fields, is ignored, whereas the Graph API honours it.
			var parameters = new Dictionary<string, string>();
			if (parts.Length > 1)
			{
				foreach (var pair in parts[1].Split('&'))
				{
					int eq = pair.IndexOf('=');
					if (eq > 0)
						parameters[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1));
				}
			}
			string text;
			int limit;
			if (!parameters.TryGetValue("limit", out text) || !int.TryParse(text, out limit))
				limit = int.MaxValue;
			if (path == "me")
				path = state.me.Id;

			if (method == HttpMethod.GET)
			{
				if (path == "me/friends")
				{
					var friends = state.friends.Take(limit).Select(f => f.ToGraph()).ToList();
					return Answer(new { data = friends, summary = new { total_count = state.friends.Count } });
				}
				if (path == "me/invitable_friends")
				{
					var excluded = parameters.TryGetValue("excluded_ids", out text) ? JsonConvert.DeserializeObject<List<string>>(text) : new List<string>();
					return Answer(new { data = state.invitableFriends.Where(f => !excluded.Contains(f.Id)).Take(limit).Select(f => f.ToGraph()) });
				}
				if (path == "me/permissions")
					return Answer(new { data = state.permissions.Select(p => new { permission = p, status = "granted" }) });
				if (path == "me/apprequests")
					return Answer(new { data = state.requests.Where(r => r.ToId == state.me.Id).Take(limit).Select(r => r.ToGraph()) });
				var user = path == state.me.Id ? state.me : state.friends.FirstOrDefault(f => f.Id == path);
				if (user != null)
					return Answer(user.ToGraph());
				var request = state.requests.FirstOrDefault(r => r.Id == path);
				if (request != null)
					return Answer(request.ToGraph());
			}
			else if (method == HttpMethod.DELETE)
			{
				int removed = state.requests.RemoveAll(r => r.Id == path && r.ToId == state.me.Id);
				if (removed > 0)
					return Answer(new { success = true });
			}
			return FBResult.Failed("Unsupported " + method + " request: the Facebook stand-in knows me, me/friends, me/invitable_friends, "
				+ "me/permissions, me/apprequests, "
				+ "a known user or request id (GET) and an own request id (DELETE), not '" + query + "'");
		}

		static FBResult Answer(object value)
		{
			return new FBResult { RawResult = JsonConvert.SerializeObject(value) };
		}

		static void Deliver<T>(FacebookDelegate<T> callback, FBResult result) where T : IResult
		{
			Later(() =>
			{
				if (callback != null)
					callback((T)(IResult)result);
			});
		}

		static void Later(Action action)
		{
			FBStandIn.State.StartCoroutine(NextFrame(action));
		}

		static IEnumerator NextFrame(Action action)
		{
			yield return null;
			action();
		}
	}
}
