// Jobs G1-G7: the Facebook session, invites/shares/pokes, Facebook gifts, the friends leaderboard, the Dalmelix
// cloud and API, game services; run through the game's own classes against the Facebook, game-services and AWS
// stand-ins and the Dalmelix server stand-in, then the rules they rest on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Facebook.Unity;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using Welrinor.Dalmelix;
using Welrinor.Dalmelix.API;
using Xunit;
using rowIds = Google2u.Localization.rowIds;

#pragma warning disable CS0618 // the Facebook gift classes are marked obsolete by the game

namespace Game.Tests
{
	/// <summary>
	/// Drives the social features through the game's own classes: each test builds the scene
	/// objects by hand, starts the managers in the Loader's order, then advances engine time and
	/// taps, and checks what reached FBStandIn, UM_GameServiceManager, UM_ShareUtility or the
	/// Dalmelix server's request log. Sign-in is chosen through SignIn before a login is attempted,
	/// and tests that use the server start it before StartManagers. Every Unity log message of a
	/// test is gathered in `log`, so NoExceptions and Logged can check what the game logged. The
	/// rule tests at the end pin down score merging, Cognito re-login and the game-services
	/// auto-connect limit.
	/// </summary>
	public class SocialTests : GameTest
	{
		/// <summary>
		/// Each entry is "LogType: message", for example "Exception: ..." for a thrown exception;
		/// every read and write goes through lock(log).
		/// </summary>
		readonly List<string> log = new List<string>();

		public SocialTests()
		{
			// xUnit builds a new instance for each test, so each test's list starts empty and
			// fills only from its own construction on.
			Application.logMessageReceived += OnLog;
		}

		void OnLog(string message, string stack, LogType type)
		{
			// The LogType prefix is what lets NoExceptions pick out exceptions by their
			// "Exception" start.
			lock (log) log.Add(type + ": " + message);
		}

		int Logged(string text)
		{
			// Counts entries that contain the text anywhere, so one message carrying it twice
			// still counts once.
			lock (log) return log.Count(l => l.Contains(text));
		}

		void NoExceptions()
		{
			// Only LogType.Exception entries fail here; errors and warnings pass.
			lock (log) Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
		}

		// ---- what the scenes hold ----

		// The sound, toast, sprites and dialog objects of the first scenes.
		static void PlaceBasics()
		{
			PlaceSound();
			PlaceToast();
			Place<SpriteLoader>();
			// The dialogs let flows that ask for confirmation, such as the Facebook logout, open a
			// WelrinorDialogUI.
			PlaceDialogs();
		}

		// The popup canvas with the friends leaderboard plane and its row template.
		static DalmelixLBCanvas PlaceLeaderboard()
		{
			// Built inactive so every field is set before Awake and OnEnable run; it wakes only at
			// the SetActive(true) below.
			var pc = Inactive<PopupCanvas>();
			pc.settingUI = Child<SettingToggle>(pc, "Setting");
			pc.buyLifeUI = Child<BuyLifeUI>(pc, "BuyLife");
			// The setting and buy-life panels are hidden so that only the leaderboard plane can
			// show.
			pc.settingUI.gameObject.SetActive(false);
			pc.buyLifeUI.gameObject.SetActive(false);
			pc.dalmelixLeaderboardPlane = Tweener<PlaneTweener>(Child<Transform>(pc, "Leaderboard"));
			// The board shares its object with the plane's tweener, so showing the leaderboard
			// plane is what makes board.gameObject active in G4.
			var lb = pc.dalmelixLeaderboardPlane.gameObject.AddComponent<DalmelixLBCanvas>();
			lb.myScrollBar = Child<ScrollRect>(lb, "Scroll");
			lb.parent = lb.myScrollBar.transform;
			lb.BG = Child<Image>(lb, "BG").gameObject;
			lb.backGround = Child<Image>(lb, "Bg").gameObject;
			lb.backGroundPink = Child<Image>(lb, "BgPink").gameObject;
			lb.backGroundBlue = Child<Image>(lb, "BgBlue").gameObject;
			lb.connectFbButton = Child<Button>(lb, "Connect").transform;
			Set(lb, "fbCanvas", Child<Canvas>(lb, "Canvas"));
			// The row template is a live child of the board; G4 reads the spawned copies from
			// spawnedFriends, keeping only the active ones.
			lb.friendPrefab = Child<DalmelixLBFriendUI>(lb, "Row");
			lb.friendPrefab.scoreText = Label(lb.friendPrefab, "Score");
			// TruncateName sits on the same object as the name label, which is why G4 reaches the
			// text through nameText.GetComponent<WelrinorText>().
			lb.friendPrefab.nameText = Label(lb.friendPrefab, "Name").gameObject.AddComponent<TruncateName>();
			lb.friendPrefab.crown = Child<Image>(lb.friendPrefab, "Crown");
			pc.gameObject.SetActive(true);
			return lb;
		}

		// The managers on the social path, initialized as Loader does.
		static void StartManagers()
		{
			WelrinorSingleton<WelrinorEventManager>.Instance.Initialize();
			WelrinorSingleton<LocalAnalytics>.Instance.Initialize();
			WelrinorSingleton<WelrinorIdentifiers>.Instance.Initialize();
			WelrinorSingleton<FacebookManager>.Instance.Initialize();
			WelrinorSingleton<Dalmelix>.Instance.Initialize("pool", false);
			WelrinorSingleton<DownloadImage>.Instance.Initialize();
			WelrinorSingleton<DalmelixAPI>.Instance.Initialize();
			WelrinorSingleton<ItemManager>.Instance.Initialize();
		}

		static void SignIn(string user)
		{
			// The user is passed as "id:Name" in STUB_USER and is read when a sign-in is tried,
			// not when the managers start: the Cognito test sets it after StartManagers and the
			// next Login succeeds.
			Environment.SetEnvironmentVariable("STUB_USER", user);
		}

		static List<JObject> Received(DalmelixServer.Server server, string path)
		{
			// Matches by path suffix and parses each body as JSON in the order the requests
			// arrived; a body that isn't JSON makes JObject.Parse throw.
			return server.Requests.Where(r => r.Path.EndsWith(path)).Select(r => JObject.Parse(r.Body)).ToList();
		}

		// Another device's upload: what the game's SaveScore sends, under that player's Cognito identity.
		static void CloudSave(DalmelixServer.Server server, string identity, object body)
		{
			var message = new HttpRequestMessage(System.Net.Http.HttpMethod.Post, "http://127.0.0.1:" + server.Port + "/2015-03-31/functions/SaveScore/invocations");
			message.Headers.Add("X-Amz-Cognito-Identity-Id", identity);
			message.Content = new StringContent(JObject.FromObject(body).ToString(), Encoding.UTF8, "application/json");
			// Send is synchronous and EnsureSuccessStatusCode throws on a non-2xx reply, so a
			// refused upload fails the test before the game runs on.
			using (var client = new HttpClient()) client.Send(message).EnsureSuccessStatusCode();
		}

		// ---- the jobs ----

		[Fact]
		public void G1_FacebookSession_ConnectRewardsOnceAndLogsOut()
		{
			SignIn("fb1:Ann");
			PlaceBasics();
			PlaceLeaderboard();
			StartManagers();
			// Made inactive so themePlane and the four labels are set before it wakes.
			var popup = Inactive<FBConnectUI>();
			var plane = Tweener<PlaneTweener>(Child<Transform>(popup, "Plane"));
			Set(popup, "themePlane", plane);
			foreach (var field in new[] { "coinText", "lifeText", "backText", "friendText" })
				Set(popup, field, Label(popup, field));
			popup.gameObject.SetActive(true);
			var setting = Inactive<FbSettingButton>();
			setting.photo = Child<Image>(setting, "Photo");
			setting.frame = Child<Image>(setting, "Frame");
			setting.connectText = Label(setting, "Text");
			setting.gameObject.SetActive(true);
			// The baselines before login: a connect must add 25 gems and one to the life cap, and
			// it leaves lives filled to the new cap.
			int gems = ItemManager.Gems, cap = ItemManager.CapOfLife;
			Assert.Equal(TextStrings.Get(rowIds.ID_CONNECT), setting.connectText.Get());

			popup.Show();
			EngineLoop.RunFor(1);
			Tap(Place<FbLoginButton>());
			EngineLoop.RunFor(3);

			Assert.True(FacebookManager.Instance.IsValidLogin);
			Assert.False(plane.gameObject.activeSelf);
			Assert.Equal(gems + 25, ItemManager.Gems);
			Assert.Equal(cap + 1, ItemManager.CapOfLife);
			Assert.Equal(ItemManager.CapOfLife, ItemManager.Lifes);
			Assert.Equal(TextStrings.Get(rowIds.ID_DISCONNECT), setting.connectText.Get());

			Tap(setting);
			EngineLoop.RunFor(1);
			// The logout confirmation is found by its Yes label; Single fails if there are none or
			// more than one.
			var yes = UnityEngine.Object.FindObjectsOfType<WelrinorDialogButton>().Single(b => b.myText.text == TextStrings.Get(rowIds.ID_YES));
			Tap(yes);
			EngineLoop.RunFor(1);
			Assert.False(FacebookManager.Instance.IsLoggedIn);
			Assert.Equal(TextStrings.Get(rowIds.ID_CONNECT), setting.connectText.Get());

			// A second login through the photo button leaves gems at gems + 25, so the connect
			// reward is not paid again.
			Tap(Child<MyPhotoButton>(null, "MyPhoto"));
			EngineLoop.RunFor(3);
			Assert.True(FacebookManager.Instance.IsValidLogin);
			Assert.Equal(gems + 25, ItemManager.Gems);
			NoExceptions();
		}

		[Fact]
		public void G2_InvitesAndShares_ReachFacebookAndTheShareSheet()
		{
			SignIn("fb1:Ann");
			FBStandIn.InvitableFriends.Add(new FBStandIn.User("inv1", "Cat"));
			FBStandIn.InvitableFriends.Add(new FBStandIn.User("inv2", "Dan"));
			LevelPlayerPrefs.SetUnlock(23);
			PlaceBasics();
			StartManagers();
			WelrinorSingleton<UnlockManager>.Instance.Initialize();
			FacebookManager.Instance.Login();
			EngineLoop.RunFor(3);
			var requests = FbAppRequestManager.Instance;
			bool? invited = null, shared = null;
			// Each callback sets a nullable bool; if either stays null after one second,
			// Assert.True fails.
			requests.InviteAll(ok => invited = ok);
			requests.ShareMe(ok => shared = ok);
			EngineLoop.RunFor(1);

			Assert.True(invited);
			Assert.Equal(new[] { "inv1", "inv2" }, FBStandIn.Requests.Select(r => r.ToId).OrderBy(id => id));
			Assert.False(requests.LastInvitedHoursGap(1));
			Assert.True(shared);
			var post = FBStandIn.Posts.Single();
			Assert.Equal(TextStrings.Get(rowIds.ID_LOVE) + " " + Communicator.GAME_NAME, post.Title);

			var photo = Inactive<PhotoUI>();
			photo.myImageToShow = Child<Image>(photo, "Image");
			photo.myTweener = Child<PlaneTweener>(photo, "Plane");
			photo.blackBground = Child<Image>(photo, "Black");
			photo.screenshotItems = Child<Image>(photo, "Items").gameObject;
			photo.gameObject.SetActive(true);
			Tap(Place<ShareScreenshotButton>());
			EngineLoop.RunFor(1);
			var sheet = UM_ShareUtility.Sent.Single();
			Assert.Equal(Communicator.GAME_NAME, sheet.Caption);
			Assert.EndsWith(Communicator.OOGA_LINK, sheet.Message);
			NoExceptions();
		}

		[Fact]
		public void G3_FacebookGifts_AcceptAGiftAndSendWhatAFriendAskedFor()
		{
			SignIn("fb1:Ann");
			FBStandIn.Friends.Add(new FBStandIn.User("fb2", "Bob"));
			// Two requests to fb1: Bob, a friend, asks for gold, and Cid sends a life.
			FBStandIn.Requests.Add(new FBStandIn.Request { FromId = "fb2", FromName = "Bob", ToId = "fb1", ActionType = "askfor", ObjectId = "FB_OBJECT_ID_GOLD" });
			FBStandIn.Requests.Add(new FBStandIn.Request { FromId = "fb3", FromName = "Cid", ToId = "fb1", ActionType = "send", ObjectId = "FB_OBJECT_ID_LIFE" });
			PlaceBasics();
			StartManagers();
			FacebookManager.Instance.Login();
			EngineLoop.RunFor(3);
			// A life is spent first, so lives are below the cap and the accepted life can show as
			// lives + 1.
			ItemManager.Instance.SpendLife(1);
			int lives = ItemManager.Lifes;

			// The gifts UI is a prefab; tapping the button places it under button.parent, which is
			// where the items and the panel are searched.
			var prefab = Prefab("FbGiftsUI");
			var ui = prefab.AddComponent<FbGiftsUI>();
			ui.noGifts = Child<Image>(ui, "NoGifts").gameObject;
			ui.prefabParent = Child<Transform>(ui, "List");
			ui.acceptParent = Child<Transform>(ui, "Accept");
			ui.sendParent = Child<Transform>(ui, "Send");
			var item = ui.giftItemPrefab = Child<FbGiftItem>(ui, "Item");
			item.playerPhoto = Child<Image>(item, "Photo");
			item.playerName = Label(item, "Name");
			item.playerName.gameObject.AddComponent<TruncateName>();
			item.message = Label(item, "Message");
			item.actionImage = Child<Image>(item, "Action");
			item.actionImage.gameObject.AddComponent<Button>();
			item.bground = Child<Image>(item, "Bg");
			var button = Inactive<FbGiftButton>();
			button.gameObject.AddComponent<Animation>();
			button.parent = Place<Canvas>().transform;
			button.gameObject.SetActive(true);
			EngineLoop.Frame();
			Tap(button);
			EngineLoop.Frame();

			var items = button.parent.GetComponentsInChildren<FbGiftItem>().Where(i => i.gameObject.activeInHierarchy).ToList();
			Assert.Equal(new[] { "Bob", "Cid" }, items.Select(i => i.playerName.Get()).OrderBy(n => n));
			var panel = button.parent.GetComponentInChildren<FbGiftsUI>();
			Assert.True(panel.sendParent.gameObject.activeSelf && panel.acceptParent.gameObject.activeSelf);
			items.Single(i => i.playerName.Get() == "Cid").ButtonClicked();
			// Accepting handles both kinds: Cid's life is credited and Bob's ask is answered with
			// a "send" carrying the same object id, and no request to fb1 remains afterwards.
			panel.AcceptSendGifts();
			EngineLoop.RunFor(2);

			Assert.Equal(lives + 1, ItemManager.Lifes);
			var sent = FBStandIn.Requests.Single(r => r.ToId == "fb2");
			Assert.Equal("send", sent.ActionType);
			Assert.Equal("FB_OBJECT_ID_GOLD", sent.ObjectId);
			Assert.DoesNotContain(FBStandIn.Requests, r => r.ToId == "fb1");
			Assert.All(items, i => Assert.False(i.gameObject.activeInHierarchy));
			NoExceptions();
		}

		[Fact]
		public void G4_FriendsLeaderboard_RanksFriendsAndPokesOrInvites()
		{
			var server = StartServer();
			SignIn("fb1:Ann");
			FBStandIn.Friends.Add(new FBStandIn.User("fb2", "Bob"));
			FBStandIn.InvitableFriends.Add(new FBStandIn.User("inv1", "Cat"));
			LevelPlayerPrefs.SetScore(1, 500);
			LevelSelectController.QueuedLevel = 1;
			PlaceBasics();
			var board = PlaceLeaderboard();
			StartManagers();
			// Bob's score of 900 is uploaded under identity "bob" with a social map to Facebook id
			// fb2, which lets the board match the friend fb2 to that score.
			CloudSave(server, "bob", new { GameId = DalmelixAPI.Instance.DalmelixGameId, Scores = new[] { new { LevelId = 1, ScoreValue = 900 } },
				SocialMaps = new[] { new { SocialId = "Facebook.fb2", Name = "Bob" } } });
			FacebookManager.Instance.Login();
			// Twenty-five seconds leave room for the Facebook login, the Cognito identity and the
			// score load to finish before the board is shown.
			EngineLoop.RunFor(25);
			Place<ShowDalmelixLeaderboard>();
			EngineLoop.RunFor(1);

			Assert.True(board.gameObject.activeSelf);
			var rows = board.spawnedFriends.Where(r => r.gameObject.activeSelf).ToList();
			// Rows run from the highest score down, and the invitable friend, who has no score,
			// comes last with the hello text in place of a number.
			Assert.Equal(new[] { "Bob", "Ann", "Cat" }, rows.Select(r => r.nameText.GetComponent<WelrinorText>().Get()));
			Assert.Equal(new[] { "900", "500", TextStrings.Get(rowIds.ID_HELLO) }, rows.Select(r => r.scoreText.Get()));
			Assert.True(rows[0].crown.gameObject.activeSelf);
			// rows[2] is Cat, the invitable friend; clicking it sends the only request, to inv1.
			rows[2].FriendClicked();

			var game = Place<GameplayController>();
			// Disabled so its own Update doesn't run; FbFriend only reads currentScore from it.
			game.enabled = false;
			var friend = Inactive<FbFriend>();
			friend.photo = Child<Image>(friend, "Photo");
			friend.score = Label(friend, "Score");
			friend.gameObject.SetActive(true);
			Assert.Equal("500", friend.score.Get()); // the player's own best is the first score to beat
			// Once the current score of 600 passes the player's own 500, the next score to beat is
			// Bob's 900.
			game.currentScore = 600;
			EngineLoop.Frame();
			Assert.Equal("900", friend.score.Get());
			// Tapping the friend posts to fb2, the friend whose score is shown.
			Tap(friend);
			EngineLoop.RunFor(1);

			Assert.Equal("inv1", FBStandIn.Requests.Single().ToId);
			Assert.Equal("fb2", FBStandIn.Posts.Single().ToId);
			NoExceptions();
		}

		[Fact]
		public void G5_DalmelixCloud_SavesProgressUnderTheCognitoIdentity()
		{
			var server = StartServer();
			SignIn("fb1:Ann");
			LevelPlayerPrefs.SetUnlock(2);
			LevelPlayerPrefs.SetScore(1, 500);
			StartManagers();
			FacebookManager.Instance.Login();
			EngineLoop.RunFor(30);

			string me = Dalmelix.Instance.UserId;
			// A Cognito identity id starts with its region and a colon.
			Assert.StartsWith("us-east-1:", me);
			Assert.Equal(me, (string)Received(server, "LoadScore/invocations").First()["UserId"]);
			var save = Received(server, "SaveScore/invocations").Single();
			// The last SaveScore carries the same identity in its header as in its body.
			Assert.Equal(me, server.Requests.Last(r => r.Path.EndsWith("SaveScore/invocations")).Headers["X-Amz-Cognito-Identity-Id"]);
			Assert.Equal(500, (int)save["Scores"].Single()["ScoreValue"]);
			Assert.Equal("Facebook.fb1", (string)save["SocialMaps"].Single()["SocialId"]);
			// The save also carries the player's data, with the store's gem count.
			Assert.Equal(ItemManager.Gems, (int)save["MyData"]["GameStoreData"]["Gems"]);
			Assert.Contains(me, Dalmelix.Instance.SocialMapManager.FriendIds);
		}

		[Fact]
		public void G6_DalmelixApi_RegistersTheDeviceAndGetsTheConfigOnAFreshInstall()
		{
			// A new temp folder is the server's data root, so nothing from earlier runs is there.
			var folder = System.IO.Directory.CreateTempSubdirectory().FullName;
			var server = StartServer(folder);
			StartManagers();
			string game = DalmelixAPI.Instance.DalmelixGameId;
			System.IO.Directory.CreateDirectory(System.IO.Path.Combine(folder, game));
			// Written after StartManagers, yet the config still arrives with MinGap 120, so the
			// fetch happens during the engine time below and not inside Initialize.
			System.IO.File.WriteAllText(System.IO.Path.Combine(folder, game, "Config.json"), "{\"setting\":{\"MinGap\":120}}");
			EngineLoop.RunFor(12);

			var get = Received(server, "/prod/userdevice").Single();
			// A single request asks for the device, the purchases and the game config together.
			Assert.True((bool)get["OpGetDevice"] && (bool)get["OpGetPurchase"] && (bool)get["OpGetGameConfig"]);
			Assert.Equal(WelrinorIdentifiers.Instance.WelrinorAdvertiserId, (string)get["AdvId"]);
			Assert.NotNull(get["ToSaveDevice"]);
			Assert.Equal(120f, ConfigDownloader.Instance.config.setting.MinGap);
			Assert.NotNull(DalmelixAPIUserDeviceManager.Instance.lastFetchDevice);
			Assert.Equal(0f, DalmelixAPIUserDeviceManager.Instance.lastFetchPurchases.TierValue);

			// A pause and a resume do not send the device request again.
			EngineLoop.Pause(true);
			EngineLoop.Pause(false);
			EngineLoop.RunFor(1);
			Assert.Single(Received(server, "/prod/userdevice"));
		}

		[Fact]
		public void G7_GameServices_ConnectLoadsFriendsAndOpensTheNativeUIs()
		{
			SignIn("gp1:Ann");
			UM_GameServiceManager.Instance.StandInFriends.Add(new UM_Player("gp2", "Bob"));
			PlaceBasics();
			StartManagers();
			LoginManager.Instance.Initialize();
			EngineLoop.RunFor(8);

			Assert.True(LoginManager.Instance.IsConnected);
			Assert.Equal(new[] { "gp2" }, UM_GameServiceManager.Instance.FriendsList);
			// A successful connect saves -1 under "NoLogin"; the auto-connect test below sees 2
			// there after two failed sign-ins.
			Assert.Equal(-1, PlayerPrefs.GetInt("NoLogin"));
			// Google Analytics hit fields: event category Login, event action Google.
			Assert.Contains(SA.Analytics.Google.Manager.Instance.SentHits, h => h.Contains("ec=Login&ea=Google"));
			var menu = Child<TweenMe>(null, "GamesMenu");
			var button = Inactive<GooglePlayGamesButton>();
			Set(button, "googleGamesMenu", menu);
			button.gameObject.SetActive(true);
			Tap(button);
			Assert.True(menu.gameObject.activeSelf);
			GameServiceManager.Instance.ShowAchievementUI();
			GameServiceManager.Instance.ShowLeaderboardHighScoreUI();
			// ShownUI records the native screens in the order they were opened.
			Assert.Equal(new[] { "Achievements", "Leaderboard:LevelScore" }, UM_GameServiceManager.Instance.ShownUI);
		}

		// ---- the rules they rest on ----

		[Fact]
		public void Cloud_ScoresMergeByMaxAndOnlyBetterLocalScoresGoUp()
		{
			var server = StartServer();
			SignIn("fb1:Ann");
			LevelPlayerPrefs.SetUnlock(2);
			LevelPlayerPrefs.SetScore(1, 500);
			LevelPlayerPrefs.SetScore(2, 300);
			StartManagers();
			LocalAnalytics.Instance.LocalData.TotalPlayTimeMin = 12.8;
			FacebookManager.Instance.Login();
			// Waits up to five seconds for the connection, so the other device's save below is
			// made under the same UserId.
			Assert.True(EngineLoop.RunUntil(() => Dalmelix.Instance.IsConnected, 5));
			// another device of the same player saved first
			CloudSave(server, Dalmelix.Instance.UserId, new { GameId = DalmelixAPI.Instance.DalmelixGameId,
				Scores = new[] { new { LevelId = 1, ScoreValue = 400 }, new { LevelId = 2, ScoreValue = 700 }, new { LevelId = 3, ScoreValue = 100 } } });
			EngineLoop.RunFor(30);

			// Scores merge by the higher value per level: 500 local beats 400, 700 from the cloud
			// beats 300, and level 3 exists only in the cloud, so it comes down as 100 and the
			// furthest unlocked level becomes 3.
			Assert.Equal(new[] { 500, 700, 100 }, new[] { 1, 2, 3 }.Select(LevelPlayerPrefs.GetScore));
			Assert.Equal(3, LevelPlayerPrefs.GetMaxUnlockedLevel());
			// Bodies without a UserId are the test's own CloudSave, so only the game's uploads are
			// kept.
			var saves = Received(server, "SaveScore/invocations").Where(b => b["UserId"] != null).ToList();
			var sent = saves.Single()["Scores"].Single();
			Assert.Equal(1, (int)sent["LevelId"]);
			Assert.Equal(500, (int)sent["ScoreValue"]);
			// The upload holds 12 for 12.8 minutes while the local value keeps its fraction.
			Assert.Equal(12, (double)saves.Single()["MyData"]["LocalAnalyticsData"]["TotalPlayTimeMin"]);
			Assert.Equal(12.8, LocalAnalytics.Instance.LocalData.TotalPlayTimeMin);

			// Three hundred seconds with no change send nothing more; after level 2 rises to 900,
			// only that level goes up.
			EngineLoop.RunFor(300);
			Assert.Single(Received(server, "SaveScore/invocations"), b => b["UserId"] != null);
			LevelPlayerPrefs.SetScore(2, 900);
			EngineLoop.RunFor(300);
			var last = Received(server, "SaveScore/invocations").Last();
			Assert.Equal(2, (int)last["Scores"].Single()["LevelId"]);
			Assert.Equal(900, (int)last["Scores"].Single()["ScoreValue"]);
		}

		[Fact]
		public void Cognito_NotAuthorized_LogsOutAndReLoginsAtMostTwiceASession()
		{
			StartManagers();
			var login = WelrinorSingleton<DalmelixLogin>.Instance;
			// No STUB_USER is set, so there is no Facebook token; Logged counts each retry's
			// marker, and twenty seconds leave room for every retry.
			login.LoginFacebook(); // no Facebook token: the identity pool refuses
			EngineLoop.RunFor(20);
			Assert.False(login.IsLoggedIn);
			Assert.Equal(3, Logged("--ReLogin--"));
			Assert.Equal(3, Logged("logging out"));

			// After the refusals, a real Facebook sign-in still logs in within a second.
			SignIn("fb1:Ann");
			FacebookManager.Instance.Login();
			EngineLoop.RunFor(1);
			Assert.True(login.IsLoggedIn);
			Assert.True(Dalmelix.Instance.IsConnected);
		}

		[Fact]
		public void GameServices_AutoConnectStopsAfterTwoFailedSignInsAndTheUIsConnectFirst()
		{
			PlaceBasics();
			StartManagers();
			// The first two starts have no user and fail; the third has one, yet "NoLogin" holds 2
			// and no connection is made, so auto-connect has stopped.
			for (int start = 0; start < 3; start++)
			{
				if (start == 2) SignIn("gp1:Ann");
				LoginManager.Instance.Initialize();
				EngineLoop.RunFor(1);
			}
			Assert.False(LoginManager.Instance.IsConnected);
			Assert.Equal(2, PlayerPrefs.GetInt("NoLogin"));

			// Asking for the leaderboards connects first, and no native screen is recorded by this
			// call.
			GameServiceManager.Instance.ShowLeaderboardsUI();
			EngineLoop.RunFor(1);
			Assert.True(LoginManager.Instance.IsConnected);
			Assert.Empty(UM_GameServiceManager.Instance.ShownUI);
		}
	}
}
