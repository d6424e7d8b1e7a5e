// Stand-in for Stan's Assets Facebook (SPFacebook and its FB_* types), working through the Facebook SDK
// stand-in (Facebook.Unity) as the real plug-in works through the real SDK: sign-in as STUB_USER, user
// data, friends and app requests come from Graph calls on the in-memory Facebook.
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SA.Common.Models;
using SA.Common.Pattern;

/// <summary>
/// Wraps Facebook SDK calls as events: Init, Login and Logout pass straight to FB, and each Load
/// method runs a Graph GET whose raw JSON is parsed with date parsing off, so created_time reaches
/// DateTimeOffset.Parse as text. A load replaces userInfo or its list only when the result parsed,
/// but raises its event every time with an FB_Result whose Error has code 1 for an SDK error, code
/// 2 for a cancel, or is null. Logout clears userInfo, friends and requests before OnLogOut fires.
/// </summary>
public enum FB_Gender
{
	Undefined,
	Male,
	Female,
}

/// <summary>What the player does with a received request: Send (a friend asked, the player gives) or
/// Accept (a friend sent a gift to claim). SEND and ASK name the requests the player makes.</summary>
public enum FB_RequestActionType
{
	Undefined,
	Send,
	Accept,
	SEND,
	ASK,
}

public enum FB_AppRequestState
{
	Pending,
	Deleted,
}

public class FB_Result : Result
{
	internal FB_Result(IResult result)
		: base(result.Error != null ? new Error(1, result.Error) : result.Cancelled ? new Error(2, "Cancelled") : null)
	{
	}

	internal FB_Result(string error)
		: base(error != null ? new Error(1, error) : null)
	{
	}
}

public class FB_LoginResult : FB_Result
{
	internal FB_LoginResult(string error) : base(error) { }
}

public class FB_AppRequestResult : FB_Result
{
	internal FB_AppRequestResult(IResult result) : base(result) { }
}

public class FB_UserInfo
{
	public string Id;
	public string Name;
	public string Email;
	public string AgeRange;
	public FB_Gender Gender;

	public FB_UserInfo(JObject json)
	{
		Id = (string)json["id"];
		Name = (string)json["name"];
		Email = (string)json["email"];
		var age = json["age_range"] as JObject;
		if (age != null)
			AgeRange = (string)age["min"] + "-" + (string)age["max"];
		string gender = (string)json["gender"];
		Gender = gender == "male" ? FB_Gender.Male : gender == "female" ? FB_Gender.Female : FB_Gender.Undefined;
	}
}

public class FB_AppRequestObject
{
	public string Id;
}

public class FB_AppRequest
{
	public string Id;
	public string FromId;
	public string FromName;
	public DateTime CreatedTime;
	public FB_AppRequestState State = FB_AppRequestState.Pending;
	public FB_RequestActionType ActionType;
	public FB_AppRequestObject Object;

	internal FB_AppRequest(JObject json)
	{
		Id = (string)json["id"];
		var from = json["from"] as JObject;
		if (from != null)
		{
			FromId = (string)from["id"];
			FromName = (string)from["name"];
		}
		CreatedTime = DateTimeOffset.Parse((string)json["created_time"], System.Globalization.CultureInfo.InvariantCulture).UtcDateTime;
		string action = (string)json["action_type"];
		ActionType = action == "askfor" ? FB_RequestActionType.Send : action == "send" ? FB_RequestActionType.Accept : FB_RequestActionType.Undefined;
		var obj = json["object"] as JObject;
		if (obj != null)
			Object = new FB_AppRequestObject { Id = (string)obj["id"] };
	}

	public void Delete()
	{
		State = FB_AppRequestState.Deleted;
		FB.API("/" + Id, HttpMethod.DELETE, result => { });
	}
}

public class SPFacebook : Singleton<SPFacebook>
{
	// The permissions the plug-in's settings ask for at login.
	static readonly string[] LoginPermissions = { "public_profile", "email", "user_friends" };

	public static event Action OnInitCompleteAction = delegate { };
	public static event Action<FB_LoginResult> OnAuthCompleteAction = delegate { };
	public static event Action OnLogOut = delegate { };
	public static event Action<FB_Result> OnUserDataRequestCompleteAction = delegate { };
	public static event Action<FB_Result> OnFriendsDataRequestCompleteAction = delegate { };
	public static event Action<FB_Result> OnAppRequestsLoaded = delegate { };
	public static event Action<FB_AppRequestResult> OnAppRequestCompleteAction = delegate { };

	public FB_UserInfo userInfo { get; private set; }
	public readonly List<string> friendsIds = new List<string>();
	public readonly Dictionary<string, FB_UserInfo> friends = new Dictionary<string, FB_UserInfo>();
	public readonly List<FB_AppRequest> AppRequests = new List<FB_AppRequest>();

	public bool IsLoggedIn { get { return FB.IsLoggedIn; } }

	public string UserId
	{
		get { return FB.IsLoggedIn ? AccessToken.CurrentAccessToken.UserId : string.Empty; }
	}

	public FB_UserInfo GetFriendById(string id)
	{
		FB_UserInfo info;
		return id != null && friends.TryGetValue(id, out info) ? info : null;
	}

	public void Init()
	{
		FB.Init(() => OnInitCompleteAction());
	}

	public void Login()
	{
		FB.LogIn(LoginPermissions, error => OnAuthCompleteAction(new FB_LoginResult(error)));
	}

	public void Logout()
	{
		FB.LogOut();
		userInfo = null;
		friendsIds.Clear();
		friends.Clear();
		AppRequests.Clear();
		OnLogOut();
	}

	public void LoadUserData()
	{
		FB.API("/me?fields=id,name,email,gender,age_range", HttpMethod.GET, result =>
		{
			var json = Parse(result);
			if (json != null)
				userInfo = new FB_UserInfo(json);
			OnUserDataRequestCompleteAction(new FB_Result(result));
		});
	}

	public void LoadFrientdsInfo(int limit)
	{
		FB.API("/me/friends?fields=id,name,email,gender,age_range&limit=" + limit, HttpMethod.GET, result =>
		{
			var json = Parse(result);
			if (json != null)
			{
				friendsIds.Clear();
				friends.Clear();
				foreach (JObject friend in json["data"])
				{
					var info = new FB_UserInfo(friend);
					friendsIds.Add(info.Id);
					friends[info.Id] = info;
				}
			}
			OnFriendsDataRequestCompleteAction(new FB_Result(result));
		});
	}

	public void LoadPendingRequests()
	{
		FB.API("/me/apprequests?fields=id,from,message,data,action_type,object,created_time", HttpMethod.GET, result =>
		{
			var json = Parse(result);
			if (json != null)
			{
				AppRequests.Clear();
				foreach (JObject request in json["data"])
					AppRequests.Add(new FB_AppRequest(request));
			}
			OnAppRequestsLoaded(new FB_Result(result));
		});
	}

	public void AskGift(string title, string message, string objectId, string data, string[] to)
	{
		FB.AppRequest(message, OGActionType.ASKFOR, objectId, to, data, title,
			result => OnAppRequestCompleteAction(new FB_AppRequestResult(result)));
	}

	static JObject Parse(IResult result)
	{
		if (result.Error != null || result.Cancelled || string.IsNullOrEmpty(result.RawResult))
			return null;
		return JsonConvert.DeserializeObject<JObject>(result.RawResult, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
	}
}
