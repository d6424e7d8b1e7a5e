// Jobs H1-H7: local notifications, cross-promo, the app update check, contact us, screen recording (the
// editor's path; the recorder itself runs only on an iPhone), the debug console and the help screens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Opencoding.Console;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>
	/// Each test builds only the managers and scene objects it needs, moves time with EngineLoop,
	/// and then checks what the platform layer recorded: scheduled notifications, opened URLs,
	/// analytics hits and sent mail.
	/// </summary>
	public class DeviceTests : ServicesTest
	{
		/// <summary>
		/// Because this is a property, it reads the singleton again on each access, so after
		/// Restart or EngineLoop.Reset it sees the list of the instance in use at that moment.
		/// </summary>
		static List<UM_NotificationController.ScheduledNotification> Scheduled { get { return UM_NotificationController.Instance.Scheduled; } }

		/// <summary>The managers the reminders come from, started in Loader's order; lives are then spent.</summary>
		static void StartReminders(int lifesSpent)
		{
			Make<TextStrings>();
			Sound();
			WelrinorEventManager.Instance.Initialize();
			LocalNotifications.Instance.Initialize();
			SaleManager.Instance.Initialize();
			ItemManager.Instance.Initialize();
			// The lives are spent in one call. A count of 0 spends nothing, so the second run in
			// H1 starts with whatever lives were saved.
			if (lifesSpent > 0) ItemManager.Instance.SpendLife(lifesSpent);
		}

		[Fact]
		public void H1_Notifications_LifeMissYouAndSaleReminders()
		{
			StartReminders(3);
			// Right after three lives are spent, exactly one notification is scheduled, the
			// life-full one. The miss-you and sale reminders come only once the loop has run.
			var life = Scheduled.Single();
			Assert.Equal(TextStrings.Get(Google2u.Localization.rowIds.ID_LIFE_FULL), life.Title);
			// Three missing lives at 960 s each give 2880 s until full. The 5 s of slack covers
			// the time between scheduling and this check.
			Assert.InRange((life.FireTime - DateTime.Now).TotalSeconds, 3 * 960 - 5, 3 * 960);
			EngineLoop.RunFor(40f);
			Assert.Contains(life, Scheduled); // the rebuild after 10 s keeps it
			var missYou = Scheduled.Where(n => n.Title == Communicator.GAME_NAME).ToList();
			Assert.Equal(4, missYou.Count);
			// The first miss-you reminder fires just under 25 hours from now.
			Assert.InRange((missYou[0].FireTime - DateTime.Now).TotalHours, 24.9, 25);
			// One life reminder plus four miss-you reminders make five. Anything beyond that is a
			// sale reminder, so a total of 7 means two sales.
			Assert.Equal(2, Scheduled.Count - 5); // the two coming sales

			Restart(); // the phone keeps what was scheduled; the new run replaces its miss-you and sale reminders
			StartReminders(0);
			EngineLoop.RunFor(40f);
			// The total is 7 again: the kept life reminder plus this run's four miss-you and two
			// sale reminders. This shows the earlier ones were replaced, not added to.
			Assert.Equal(7, Scheduled.Count);
			Assert.Contains(Scheduled, n => n.Id == life.Id);
		}

		[Fact]
		public void H1_Rules_WhichRemindersAreScheduled()
		{
			StartReminders(2); // three lives left: no life reminder
			EngineLoop.RunFor(40f);
			// Six reminders are the four miss-you and two sale reminders, with none for lives.
			Assert.Equal(6, Scheduled.Count);

			EngineLoop.Reset();
			// The setting is written to PlayerPrefs before the managers start, so they pick it up.
			PlayerPrefs.SetString("WelrinorSetting", "{\"lifeNotificationOn\":false}");
			StartReminders(4);
			EngineLoop.RunFor(40f);
			// With lifeNotificationOn false, only the life-full reminder is left out.
			Assert.DoesNotContain(Scheduled, n => n.Title == TextStrings.Get(Google2u.Localization.rowIds.ID_LIFE_FULL));

			EngineLoop.Reset();
			PlayerPrefs.SetString("WelrinorSetting", "{\"notificationOn\":false}");
			StartReminders(4);
			EngineLoop.RunFor(40f);
			// With notificationOn false, nothing at all is scheduled.
			Assert.Empty(Scheduled);
		}

		/// <summary>The remote config promotes these apps, with images under the served folder.</summary>
		static void Promote(params string[] packages)
		{
			ConfigDownloader.Instance.config.PromoAppDir = "https://s3.amazonaws.com/cdn/";
			foreach (var p in packages)
				ConfigDownloader.Instance.config.toPromote.Add(new PromoApp { name = p, package = p, weightage = 1, iconUrls = { "icon.png" }, interstitialUrls = { "icon.png" } });
			// The checker is started only after the list is filled, so it sees these apps.
			AppInstallChecker.Instance.Initialize();
			EngineLoop.RunFor(0.5f); // checked: no other app is installed here
		}

		[Fact]
		public void H2_CrossPromo_IconShownPromoOpensTheStore()
		{
			DalmelixServer.Server server;
			Serve(out server);
			Make<TextStrings>();
			Sound();
			Promote("com.example.jewels");
			LevelPlayerPrefs.SetMaxUnlockedLevel(20);
			var promo = Make<CrossPromoUI>(null, null, typeof(PlaneTweener), typeof(RectTransform));
			var button = Make<AppPromoAdButton>();
			// The loop waits up to 5 s for the icon to download. The served icon.png is 64 pixels
			// wide.
			EngineLoop.RunUntil(() => button.img.sprite != null, 5f);
			Assert.True(button.gameObject.activeSelf);
			Assert.Equal(64, button.img.sprite.texture.width);

			Tap(button);
			EngineLoop.RunUntil(() => promo.img.overrideSprite != null, 5f);
			Assert.True(promo.gameObject.activeSelf && promo.img.overrideSprite != null);
			Assert.Equal("com.example.jewels", promo.titleText.Get());
			// Tapping sends a WelrinorCrossPromo analytics event.
			Assert.Contains(SA.Analytics.Google.Manager.Instance.SentHits, h => h.Contains("ea=WelrinorCrossPromo"));
			// Logged collects log lines from this point on, which is how the opened store URL is
			// seen.
			var opened = Logged();
			promo.Click();
			// The Android store URL is built from the package name and carries a referrer.
			Assert.Contains(opened, t => t.Contains("market://details?id=com.example.jewels&referrer="));
		}

		[Fact]
		public void H2_Rules_EqualWeightsPickEveryApp()
		{
			Promote("a", "b", "c");
			var picked = new HashSet<string>();
			// Sixty picks over three equally weighted apps should turn up every one of them.
			for (int i = 0; i < 60; i++)
			{
				picked.Add(AppInstallChecker.Instance.GetAppToPromote().package);
				AppInstallChecker.Instance.Viewed("seen"); // the next promo is picked again
			}
			Assert.Equal(3, picked.Count);
		}

		[Fact]
		public void H3_UpdateCheck_OlderBuildOffersTheStore()
		{
			// Each run gets its own temp folder, so repeated or parallel runs never share the
			// lookup file.
			string folder = Path.Combine(Path.GetTempPath(), "store-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			// The lookup reports version 1.2, which is newer than the 1.1 set below, so the build
			// counts as OLD.
			File.WriteAllText(Path.Combine(folder, "lookup"), "{\"results\":[{\"version\":\"1.2\",\"releaseNotes\":\"New levels\"}]}");
			var server = StartServer(folder);
			// The mapping is appended to STUB_HOSTS, so earlier mappings stay in place while
			// itunes.apple.com points to the local server.
			Environment.SetEnvironmentVariable("STUB_HOSTS", Environment.GetEnvironmentVariable("STUB_HOSTS") + ",itunes.apple.com=127.0.0.1:" + server.Port);
			// The dialog is answered yes, so the store URL gets opened.
			Environment.SetEnvironmentVariable("STUB_DIALOG_BUTTON", "yes");
			Make<TextStrings>();
			WelrinorEventManager.Instance.Initialize();
			UniRate.Instance.applicationVersion = "1.1";
			var opened = Logged();
			AppInfoReader.Instance.Initialize();
			EngineLoop.RunUntil(() => opened.Any(t => t.Contains("itms-apps://")), 5f);
			Assert.Equal(AppInfoReader.IosVersion.OLD, AppInfoReader.Instance.GetIosVersionType());
			Assert.Contains(opened, t => t.Contains("OpenURL: itms-apps://itunes.apple.com/app/id"));
			AppInfoReader.Instance.Initialize(); // asked again within 12 h: not sent
			EngineLoop.RunFor(1f);
			// Only the first check's request reached the server.
			Assert.Single(server.Requests);
		}

		[Fact]
		public void H4_ContactUs_MailCarriesTheDiagnostics()
		{
			Make<TextStrings>();
			Sound();
			WelrinorEventManager.Instance.Initialize();
			LocalAnalytics.Instance.Initialize();
			var button = Make<ContactUsButton>();
			// A cached config entry is written before the tap, so the test can see whether the tap
			// drops it.
			ObscuredPrefs.SetString("DalmelixAPIDeviceManager.PP_KEY_LAST_GAME", "{}");
			Tap(button);
			var mail = UM_ShareUtility.Sent.Last();
			Assert.Equal("feedback@gamestudio.example", mail.Recipients);
			// The mail body carries the platform and language line.
			Assert.Contains("[] LinuxEditor : English", mail.Message);
			Assert.False(ObscuredPrefs.HasKey("DalmelixAPIDeviceManager.PP_KEY_LAST_GAME")); // the cached config is dropped
			ObscuredPrefs.SetString("DalmelixAPIDeviceManager.PP_KEY_LAST_GAME", "{}");
			EngineLoop.RunFor(1f);
			Tap(button); // again within 3 minutes: mailed, the cache kept
			Assert.Equal(2, UM_ShareUtility.Sent.Count);
			// The second tap came within three minutes of the first, so the cached entry stays.
			Assert.True(ObscuredPrefs.HasKey("DalmelixAPIDeviceManager.PP_KEY_LAST_GAME"));
		}

		[Fact]
		public void H5_Recording_EditorHasNoRecorderButtonsStayOff()
		{
			Make<TextStrings>();
			Sound();
			PlaceDialogs();
			WelrinorIosRecorder.Instance.Initialize();
			// Recording is switched on in the settings, yet the toggle stays hidden, because
			// support is checked on the device.
			WelrinorSetting.Instance.userSetting.recordingOn = true;
			var toggle = Make<IosRecordingToggle>();
			Assert.False(toggle.gameObject.activeSelf); // no recording support here
			var play = new GameObject("Gameplay").AddComponent<GameplayController>();
			play.enabled = false;
			var record = Make<WelrinorIosRecordingImage>();
			Assert.False(record.GetComponent<Image>().enabled);
			Tap(record);
			// Tapping the record image opens a dialog and blocks game touch while it is open.
			Assert.False(play.IsGameTouchActive);
			var start = Object.FindObjectOfType<WelrinorDialogUI>().buttonParent.GetComponentInChildren<WelrinorDialogButton>();
			Assert.Equal(TextStrings.Get(Google2u.Localization.rowIds.ID_START), start.myText.text);
			Tap(start);
			// Start gives touch back, but no recording begins.
			Assert.True(play.IsGameTouchActive && !WelrinorIosRecorder.Instance.IsRecording);
		}

		[Fact]
		public void H6_DebugConsole_TestButtonTogglesIt()
		{
			// IsVisible is static, so it is reset here to keep state from an earlier test out of
			// this one.
			DebugConsole.IsVisible = false;
			new GameObject("Debug").AddComponent<DebugConsoleManager>();
			GUI.Press("Test");
			// The press is handled during the next frame, so a frame runs before each check.
			EngineLoop.Frame();
			Assert.True(DebugConsole.IsVisible);
			GUI.Press("Test");
			EngineLoop.Frame();
			Assert.False(DebugConsole.IsVisible);
		}

		[Fact]
		public void H7_Help_ListsBallsShowsHowToPlayAndComics()
		{
			Make<TextStrings>();
			Sound();
			UnlockManager.Instance.Initialize();
			Make<SpriteLoader>();
			var content = Prefab<HelpScreenUIContent>("HelpScreenContent");
			// The row prefab is set before the screen is placed and opened.
			content.manager.itemPrefab = Prefab<ScrollableItemUI>("HelpRow");
			Place<HelpScreenUI>();
			Tap(Make<HelpScreenUIButton>());
			var rows = HelpScreenUI.Instance.content.manager.content.GetComponentsInChildren<ScrollableItemUI>().Select(r => r.text.Get()).ToList();
			// Fifteen rows are listed.
			Assert.Equal(15, rows.Count);

			bool closed = false;
			var howTo = Make<HowToPlayHelp>(h => h.howToPlay = Make<G2UText>(g => g.rowId = "ID_HOW_TO_PLAY"));
			// The callback passed here sets closed, which proves Close reached it.
			howTo.ShowAction(() => closed = true);
			EngineLoop.RunFor(0.5f);
			Assert.True(howTo.myTweener.gameObject.activeSelf && howTo.birdHelp.activeSelf);
			Assert.Equal("How to Play", howTo.howToPlay.Get());
			howTo.Close();
			EngineLoop.RunFor(0.5f);
			Assert.True(closed);

			var strips = new[] { new GameObject("strip1"), new GameObject("strip2") };
			var ends = new[] { new GameObject("end1").transform, new GameObject("end2").transform };
			ends[0].position = new Vector3(0, 5, 0);
			// The two end points differ, so each strip's arrival can be checked on its own.
			ends[1].position = new Vector3(3, 0, 0);
			// Set writes private fields by name.
			var comics = Make<ComicStripsManager>(c => { Set(c, "comicSprites", strips); Set(c, "finalPos", ends); });
			var menu = comics.transform.Find("goToMenuButton").gameObject;
			// The menu button is hidden first, so its coming back shows that the whole sequence
			// finished.
			menu.SetActive(false);
			EngineLoop.RunFor(2.5f); // the first strip slides in after a second
			Assert.Equal(ends[0].position, strips[0].transform.position);
			comics.BtnSkipDelay(); // skip the ten-second wait
			EngineLoop.RunFor(1.5f);
			Assert.Equal(ends[1].position, strips[1].transform.position);
			EngineLoop.RunFor(12f); // the last one stays ten seconds, then the versus screen and the menu button
			Assert.True(menu.activeSelf);
		}
	}
}
