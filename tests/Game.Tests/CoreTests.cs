// Jobs A2-A8: timed events and throttled updates, settings, language, back key, dialogs and toasts,
// analytics, downloads and caches; and the rules they rest on. ServicesTest holds the helpers that
// DeviceTests shares (the sound manager, the log, served files).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public abstract class ServicesTest : GameTest
	{
		/// <summary>The settings and the sound manager with a click sound, as the first scene holds them.</summary>
		protected static BaseManager Sound()
		{
			WelrinorSetting.Instance.Initialize();
			return Make<BaseManager>(b => b.sfxUI.button = Resources.Load<AudioClip>("click"));
		}

		protected static bool Playing(Component c)
		{
			// True when any AudioSource on c's object or below it is playing, so a manager holding
			// several sources counts as playing when one of them is.
			return c.GetComponentsInChildren<AudioSource>().Any(s => s.isPlaying);
		}

		/// <summary>What the game logs from now on (Application.OpenURL logs the URL it opens).</summary>
		protected static List<string> Logged()
		{
			var lines = new List<string>();
			// The handler stays subscribed after this returns, so the list keeps filling with
			// every later message of the run, whatever its log type.
			Application.logMessageReceived += (text, trace, type) => lines.Add(text);
			return lines;
		}

		protected const string ICON = "https://s3.amazonaws.com/cdn/icon.png";

		/// <summary>A served folder holding a 64 px PNG and a text file; the image cache file of the PNG.</summary>
		protected string Serve(out DalmelixServer.Server server)
		{
			// A fresh folder for each call keeps tests from seeing each other's files; the
			// server's root is the folder above cdn, so a request for /cdn/icon.png finds the file
			// written here.
			string folder = Path.Combine(Path.GetTempPath(), "served-" + Guid.NewGuid().ToString("N"), "cdn");
			Directory.CreateDirectory(folder);
			// 33 bytes: the first 24 are copied from the table below and the rest stay zero; the
			// tests expect a width of 64 from this image.
			var png = new byte[33];
			new byte[] { 0x89, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 64, 0, 0, 0, 64 }.CopyTo(png, 0);
			File.WriteAllBytes(Path.Combine(folder, "icon.png"), png);
			File.WriteAllText(Path.Combine(folder, "notes.txt"), "hello");
			server = StartServer(Path.GetDirectoryName(folder));
			// Worked example: EscapeURL("s3.amazonaws.com/cdn/icon.png") gives
			// "s3.amazonaws.com%2Fcdn%2Ficon.png", because EscapeDataString escapes the slashes
			// and there is no space to turn into "+", so the cache file sits directly in the img
			// folder.
			return Application.persistentDataPath + "/img/" + WWW.EscapeURL("s3.amazonaws.com/cdn/icon.png");
		}
	}

	public class CoreTests : ServicesTest
	{
		/// <summary>
		/// Counts its WelrinorUpdate calls, so the test can see how often the update manager calls
		/// a registered object.
		/// </summary>
		class Ticks : IUpdate
		{
			public int count;
			public void WelrinorUpdate() { count++; }
		}

		[Fact]
		public void A2_Events_ReadyResetSavedAndThrottledUpdates()
		{
			WelrinorEventManager.Instance.Initialize();
			// Gift is expected to be ready right after this registration, and to wait about 60 s
			// once it is reset.
			WelrinorEventManager.Instance.RegisterEvent("Gift", 0, 60);
			Assert.True(WelrinorEventManager.Instance.IsReady("Gift"));
			WelrinorEventManager.Instance.ResetEvent("Gift");
			Assert.False(WelrinorEventManager.Instance.IsReady("Gift"));
			// Restart and a second Initialize must bring the reset back from storage; the 58 to 60
			// s range leaves room for the time spent since the reset.
			Restart();
			WelrinorEventManager.Instance.Initialize(); // the next run reads the events back
			Assert.InRange(WelrinorEventManager.Instance.GetTimeRemaining("Gift").TotalSeconds, 58, 60);

			WelrinorUpdateManager.Instance.Initialize();
			var ticks = new Ticks();
			// Called every 0.5 s, so 2 s of frames hold four periods; the test accepts either 3 or
			// 4 calls.
			int? id = WelrinorUpdateManager.Register(ticks, 0.5f);
			EngineLoop.RunFor(2f);
			Assert.InRange(ticks.count, 3, 4);
			// After DeRegister the count must stay where it was through another second of frames.
			WelrinorUpdateManager.DeRegister(id);
			EngineLoop.RunFor(1f);
			Assert.InRange(ticks.count, 3, 4);

			TimelyEventsManager.Initilize();
			TimelyEventsManager.ResetTime(TimelyEventsManager.BonusEvents.Life);
			Assert.False(TimelyEventsManager.CheckVisibility(TimelyEventsManager.BonusEvents.Life));
		}

		[Fact]
		public void A2_Rules_OverdueCountsResetsAndOneClock()
		{
			var events = WelrinorEventManager.Instance;
			events.Initialize();
			// An unregistered name with true as the second argument is expected to count as ready.
			Assert.True(events.IsReady("none", true));
			events.RegisterEventHours("Daily", 1, 1);
			Assert.Equal(0, events.GetReadyCount("Daily"));
			// The offset is in seconds: 3.5 * 3600 = 12600. Daily first falls due at 1 h and then
			// every hour, so by 3.5 h it has fallen due at 1, 2 and 3 h, a count of 3.
			UnbiasedTime.Instance.timeOffset = (long)(3.5 * 3600);
			Assert.Equal(3, events.GetReadyCount("Daily")); // due 2.5 h ago, once an hour
			// The expected 3590 to 3600 s is one lifetime of 3600 s, less the test's own run time,
			// rather than the longer wait that a clock set back 7200 s would give.
			UnbiasedTime.Instance.timeOffset = -7200; // the clock went back: the wait is cut to one lifetime
			Assert.InRange(events.GetTimeRemaining("Daily").TotalSeconds, 3590, 3600);
			events.ResetRegisterEvent("New", 30);
			Assert.False(events.IsReady("New"));

			// The life bonus keeps one clock, whatever the device's time zone.
			string zone = Environment.GetEnvironmentVariable("TZ");
			try
			{
				// TZ is set and the cached zone cleared so that the local zone is read again; the
				// finally block restores both so later tests keep the machine's zone.
				Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
				TimeZoneInfo.ClearCachedData();
				TimelyEventsManager.Initilize();
				TimelyEventsManager.ResetTime(TimelyEventsManager.BonusEvents.Life);
				TimelyEventsManager.Initilize(); // read back
				// Measured against UnbiasedTime.UtcNow so the offset is included; the fire time
				// read back must be about 1000 s away whatever the zone.
				double wait = (TimelyEventsManager.GetNextFireTime(TimelyEventsManager.BonusEvents.Life) - UnbiasedTime.Instance.UtcNow()).TotalSeconds;
				Assert.InRange(wait, 998, 1000);
				// 1001 s moves the clock just past that 1000 s wait, so the life bonus must show.
				UnbiasedTime.Instance.timeOffset += 1001;
				Assert.True(TimelyEventsManager.CheckVisibility(TimelyEventsManager.BonusEvents.Life));
			}
			finally
			{
				Environment.SetEnvironmentVariable("TZ", zone);
				TimeZoneInfo.ClearCachedData();
			}
		}

		SettingToggle Settings()
		{
			// UnityEvent here has no inspector-wired calls, so the toggles' handlers are added by
			// hand, as the scene would hold them.
			var panel = Make<SettingToggle>(null, null, typeof(PlaneTweener), typeof(RectTransform));
			panel.MusicToggle.myToggle.onValueChanged.AddListener(panel.SetMusicEnable);
			panel.SoundToggle.myToggle.onValueChanged.AddListener(panel.SetSoundEnable);
			// PopupCanvas reaches the panel through settingUI when it shows the SETTING popup.
			Make<PopupCanvas>(p => p.settingUI = panel);
			EngineLoop.Frame();
			return panel;
		}

		[Fact]
		public void A3_Settings_TogglesSavedAndApplied()
		{
			var sound = Sound();
			var music = Make<BgMusicManager>(m => m.menuMusic = Resources.Load<AudioClip>("menu"));
			// Both music sources are bound to the MUSIC setting and loop, so the menu music is
			// still playing after a second and can only stop through the toggle.
			music.s1.binding = music.s2.binding = WelrinorAudioSource.SettingBinding.MUSIC;
			music.s1.loop = music.s2.loop = true;
			music.PlayMenuClip();
			var panel = Settings();
			var close = Make<SettingCloseButton>(b => b.myTweener = panel.GetComponent<PlaneTweener>());
			EngineLoop.RunFor(1f);
			Assert.True(Playing(music));

			PopupCanvas.Instance.Show(PopupCanvas.PopupType.SETTING);
			EngineLoop.RunFor(0.5f);
			Assert.True(panel.gameObject.activeSelf && panel.MusicToggle.myToggle.isOn);
			// Setting isOn raises onValueChanged, which reaches SetMusicEnable and SetSoundEnable
			// through the listeners added in Settings; the music must stop before any further
			// frame runs.
			panel.MusicToggle.myToggle.isOn = false;
			panel.SoundToggle.myToggle.isOn = false;
			Assert.False(Playing(music));
			// With sound off, tapping close must play no click sound.
			Tap(close);
			Assert.False(Playing(sound));
			EngineLoop.RunFor(0.5f);
			Assert.False(panel.gameObject.activeSelf);

			// Pausing the app is where the test expects the settings to reach PlayerPrefs, as JSON
			// under WelrinorSetting.
			EngineLoop.Pause(true);
			Assert.Contains("\"musicOn\":false", PlayerPrefs.GetString("WelrinorSetting"));
			PopupCanvas.Instance.Show(PopupCanvas.PopupType.SETTING);
			Assert.False(panel.MusicToggle.myToggle.isOn || panel.SoundToggle.myToggle.isOn);
		}

		[Fact]
		public void A3_Rules_SettingsReadBackAndCloseUnpausesOnlyItsOwnPause()
		{
			// soundOn is missing from this JSON and must keep its default of true.
			PlayerPrefs.SetString("WelrinorSetting", "{\"musicOn\":false,\"recordingOn\":true}");
			WelrinorSetting.Instance.Initialize();
			var user = WelrinorSetting.Instance.userSetting;
			Assert.True(!user.musicOn && user.recordingOn && user.soundOn);
			// Unreadable JSON must give the defaults, music on among them.
			PlayerPrefs.SetString("WelrinorSetting", "{broken");
			WelrinorSetting.Instance.Initialize();
			Assert.True(WelrinorSetting.Instance.userSetting.musicOn);

			// In a level the panel pauses the game and its close button unpauses it, but not a pause made before.
			Sound();
			var panel = Settings();
			var play = new GameObject("Gameplay").AddComponent<GameplayController>();
			play.enabled = false;
			var cont = new GameObject("Continue");
			cont.SetActive(false);
			cont.AddComponent<ContinueUI>();
			Make<GameSceneController>(g => g.ContinueMenu = cont);
			var close = Make<SettingCloseButton>(b => b.myTweener = panel.GetComponent<PlaneTweener>());
			// Shown during a level, the panel must pause the gameplay, and its close button must
			// unpause it.
			PopupCanvas.Instance.Show(PopupCanvas.PopupType.SETTING);
			Assert.True(play.gamePaused);
			Tap(close);
			Assert.False(play.gamePaused);
			EngineLoop.RunFor(0.5f);
			// A pause set before the panel opens must survive closing it.
			play.gamePaused = true; // a tutorial's help is up
			PopupCanvas.Instance.Show(PopupCanvas.PopupType.SETTING);
			Tap(close);
			Assert.True(play.gamePaused);
		}

		LanguageButton[] OpenLanguages()
		{
			Tap(Make<LanguageUIButton>());
			EngineLoop.RunFor(0.5f);
			return LanguagePopup.Instance.GetComponentsInChildren<LanguageButton>();
		}

		[Fact]
		public void A4_Language_PickerSwitchesLabelsFontsAndFlags()
		{
			Sound();
			var wide = new Font();
			// Two distinct fonts, checked by reference with Assert.Same: the label must take
			// unicodeFont for Japanese and get its own font back for English.
			Make<TextStrings>(t => t.unicodeFont = wide);
			var name = Make<CurrentLanguage>();
			var plain = new Font();
			var label = Make<G2UText>(g => { g.rowId = "ID_PLAY"; g.GetComponent<Text>().font = plain; });
			var english = Make<EnglishOnly>();
			Make<LanguagePopup>();
			Prefab<LanguageUIContent>("LanguageUIContent", null, typeof(PlaneTweener));
			EngineLoop.Frame();
			Assert.Equal("English", name.Get());

			var buttons = OpenLanguages();
			Assert.Equal(22, buttons.Length);
			// Languages are picked by their display text, written in their own script.
			Tap(buttons.First(b => b.displayText.Get() == "日本語"));
			EngineLoop.RunFor(0.5f);
			Assert.Empty(LanguagePopup.Instance.GetComponentsInChildren<LanguageButton>()); // closed
			Assert.Equal("日本語", name.Get());
			Assert.Same(wide, label.GetFont());
			Assert.False(english.gameObject.activeSelf);
			Assert.Equal("JA", PlayerPrefs.GetString("LanguageCode"));

			// Arabic turns right-to-left on; English turns it off again and brings back the
			// label's own font and the English-only object.
			Tap(OpenLanguages().First(b => b.displayText.Get() == "العربية"));
			Assert.True(TextStrings.IsRTL);
			Tap(OpenLanguages().First(b => b.displayText.Get() == "English"));
			Assert.False(TextStrings.IsRTL);
			Assert.Same(plain, label.GetFont());
			Assert.True(english.gameObject.activeSelf);
		}

		[Fact]
		public void A4_Rules_LanguageFallbacks()
		{
			var strings = Make<TextStrings>();
			// A first start with no saved code takes the device's language, which gives EN here.
			Assert.Equal("EN", PlayerPrefs.GetString("LanguageCode")); // first start: the device's language
			// Codes are matched as written: zh-cn leaves EN, while ZH-CN switches to simplified
			// Chinese, a unicode language written left to right.
			strings.Initialize("zh-cn"); // not a code of the sheet: nothing changes
			Assert.Equal("EN", strings.LanguageCode);
			strings.Initialize("ZH-CN");
			Assert.True(strings.IsUnicode && !TextStrings.IsRTL);
			Assert.Equal("简体中文", strings.LanguageValue);
			Restart();
			PlayerPrefs.SetString("LanguageCode", "XX"); // an unknown saved code: English
			Assert.Equal("EN", Make<TextStrings>().LanguageCode);
		}

		[Fact]
		public void A5_BackKey_NewestHandlerThenQuitDialogYesQuits()
		{
			Sound();
			Make<TextStrings>();
			PlaceDialogs();
			Place<SpriteLoader>();
			Place<QuitGame>(); // on the home screen
			int backs = 0;
			var back = Make<WelrinorEscapeButton>();
			// The back button's action counts presses, so the test can see which handler the
			// Escape key reached.
			back.AddOnClick(() => backs++);
			EngineLoop.RunFor(1f);
			Input.SetKey(KeyCode.Escape, true);
			EngineLoop.RunFor(0.1f);
			Assert.Equal(1, backs); // the newest handler: the open panel's back button
			// With the back button gone and the key still held, nothing else may act: the exit
			// dialog waits for a release and a new press.
			back.gameObject.SetActive(false);
			EngineLoop.RunFor(1f); // held: one press, one action
			Assert.Null(Object.FindObjectOfType<WelrinorExitDialogUI>());
			Input.SetKey(KeyCode.Escape, false);
			EngineLoop.RunFor(0.1f);
			Input.SetKey(KeyCode.Escape, true); // pressed again: now to the home screen's QuitGame
			EngineLoop.RunFor(0.1f);
			var dialog = Object.FindObjectOfType<WelrinorExitDialogUI>();
			Assert.NotNull(dialog);
			// A further press while the dialog is open must not open a second one.
			Input.SetKey(KeyCode.Escape, false);
			EngineLoop.RunFor(1f);
			Input.SetKey(KeyCode.Escape, true);
			EngineLoop.RunFor(1f);
			Input.SetKey(KeyCode.Escape, false);
			Assert.Single(Object.FindObjectsOfType<WelrinorExitDialogUI>()); // the dialog takes the key itself
			Tap(dialog.GetComponentsInChildren<WelrinorDialogButton>().First(b => b.myText.text == "Yes"));
			EngineLoop.RunFor(0.5f);
			Assert.True(EngineLoop.HasQuit);
		}

		[Fact]
		public void A6_Dialogs_ButtonsReportTheirTextAndToastsQueue()
		{
			Sound();
			var dialogs = PlaceDialogs();
			string heard = null, told = null;
			// Closed on WelrinorDialog is static and receives the text and the button; it is
			// unhooked before the asserts so it does not outlive the test.
			Action<string, string> all = (text, button) => told = text + "/" + button;
			WelrinorDialog.Closed += all;
			// The empty middle label makes no button, so three labels give two buttons and
			// buttons[1] is Later.
			var dialog = dialogs.Show("Buy it?", "Shop", new[] { "OK", "", "Later" });
			dialog.Closed += b => heard = b;
			var buttons = dialog.buttonParent.GetComponentsInChildren<WelrinorDialogButton>();
			Assert.Equal(new[] { "OK", "Later" }, buttons.Select(b => b.myText.text));
			Assert.Equal("Shop", dialog.titleText.Get());
			Tap(buttons[1]);
			EngineLoop.RunFor(0.5f);
			WelrinorDialog.Closed -= all;
			Assert.Equal("Later", heard);
			Assert.Equal("Buy it?/Later", told);
			// Compared with ==, because UnityEngine.Object's operator treats a destroyed object as
			// null; Assert.Null would check only the reference.
			Assert.True(dialog == null); // closed and destroyed

			WelrinorUpdateManager.Instance.Initialize();
			var toast = Make<WelrinorToast>();
			// Timeline: Saved is up at 0.5 s, Level up has replaced it by 2 s, and by 3.5 s the
			// toast is hidden.
			toast.ShowWelrinor("Saved", 1f);
			toast.ShowWelrinor("Saved", 1f); // already waiting: not queued again
			toast.ShowWelrinor("Level up", 1f);
			EngineLoop.RunFor(0.5f);
			Assert.True(toast.IsVisible && toast.textUI.text == "Saved");
			EngineLoop.RunFor(1.5f);
			Assert.Equal("Level up", toast.textUI.text);
			EngineLoop.RunFor(1.5f);
			Assert.False(toast.IsVisible);
		}

		[Fact]
		public void A6_Rules_BlockableCanvasStack()
		{
			// under starts at sorting order 7. Showing over must turn off under's raycaster and
			// sort over above it; hiding over turns under's raycaster back on, and hiding under
			// restores 7.
			var under = Make<WelrinorBlockableCanvas>(c => c.GetComponent<Canvas>().sortingOrder = 7);
			var over = Make<WelrinorBlockableCanvas>();
			under.Show();
			over.Show();
			Assert.True(!under.GetComponent<GraphicRaycaster>().enabled && over.GetComponent<GraphicRaycaster>().enabled);
			Assert.True(over.GetComponent<Canvas>().sortingOrder > under.GetComponent<Canvas>().sortingOrder);
			over.Hide();
			Assert.True(under.GetComponent<GraphicRaycaster>().enabled);
			under.Hide();
			Assert.Equal(7, under.GetComponent<Canvas>().sortingOrder);
		}

		/// <summary>
		/// The hits sent so far, in order, so Last() is the newest.
		/// </summary>
		static List<string> Hits { get { return SA.Analytics.Google.Manager.Instance.SentHits; } }

		[Fact]
		public void A7_Analytics_CountersKeptAndHitsSent()
		{
			WelrinorEventManager.Instance.Initialize();
			LocalAnalytics.Instance.Initialize();
			WelrinorIdentifiers.Instance.Initialize();
			WelrinorGoogleAnalytics.Instance.Initialize();
			EngineLoop.RunFor(5f);
			Assert.Contains(Hits, h => h.Contains("ec=SystemInfo"));
			Assert.DoesNotContain(Hits, h => h.Contains("t=screenview")); // a new player's campaign data waits 10 s
			EngineLoop.Pause(true);
			WelrinorPlayerPrefs.SetDate("LocalAnalytics.LastSessionEnd", DateTime.UtcNow.AddHours(-1));
			EngineLoop.Pause(false); // back an hour later: a new session starts the setup again
			EngineLoop.RunFor(15f);
			// Across the first 5 s and the 15 s after the new session, exactly one screenview is
			// expected.
			Assert.Single(Hits, h => h.Contains("t=screenview"));
			WelrinorGoogleAnalytics.Instance.SendTransactionHit("T1", "store", "USD", 4.99f);
			Assert.Contains("ti=T1", Hits.Last());
			LevelPlayMonitor.Instance.LevelStarted(120);
			LevelPlayMonitor.Instance.BallShooted();
			LevelPlayMonitor.Instance.BoostUsed(LevelPlayMonitor.BoostTypes.bomb);
			LevelPlayMonitor.Instance.LevelFinished(true, false, 900); // every play above level 100 is reported
			Assert.Contains("ea=Win", Hits.Last());
			Assert.Contains("ev=4", Hits.Last());

			// Worked numbers: the frames run 5 + 15 + 40 = 60 s in all, and the total time played
			// read back must be about 1; the 2 sessions are the first start and the one after the
			// pause.
			EngineLoop.RunFor(40f);
			Restart();
			LocalAnalytics.Instance.Initialize(); // the next run
			Assert.Equal(2, LocalAnalytics.Instance.GetAppSessionCount());
			Assert.Equal(1, LocalAnalytics.Instance.GetNumTimesLevelPlayed());
			Assert.InRange(LocalAnalytics.Instance.GetTotalTimePlayed(), 0.95, 1.05);
			Assert.Equal(120, LocalAnalytics.Instance.LocalData.MaxLevelPlayed);
		}

		Texture2D Fetch(string url = ICON)
		{
			Texture2D got = null;
			DownloadImage.Instance.Download(url, t => got = t, true);
			// Waits up to 5 s of frames; when no picture arrives, got stays null and Fetch returns
			// null.
			EngineLoop.RunUntil(() => got != null, 5f);
			return got;
		}

		[Fact]
		public void A8_Downloads_TextAndImagesCachedInMemoryAndFiles()
		{
			DalmelixServer.Server server;
			string cached = Serve(out server);
			string text = null;
			DownloadText.Instance.Download("https://s3.amazonaws.com/cdn/notes.txt", t => text = t);
			EngineLoop.RunUntil(() => text != null, 5f);
			Assert.Equal("hello", text);

			EngineLoop.Frame(); // DownloadImage starts
			var first = Fetch();
			Assert.Equal(64, first.width);
			Assert.True(File.Exists(cached));
			// A second fetch in the same run must return the very same Texture2D.
			Assert.Same(first, Fetch()); // from memory
			Restart();
			// Restart clears memory, so the next fetch must come from the cache file with no new
			// server request.
			int asked = server.Requests.Count;
			Assert.Equal(64, Fetch().width); // the next run: from the file
			Assert.Equal(asked, server.Requests.Count);

			WebCacher.Instance.Initialize();
			// Only the entry stored with 2 as its last argument is expected back after the pause
			// saves and Initialize reloads; the one stored with 0 must be gone.
			WebCacher.Instance.AddToCache("me/friends", "[1,2]", 2);
			WebCacher.Instance.AddToCache("me/photo", "x", 0);
			EngineLoop.Pause(true);
			WebCacher.Instance.Initialize();
			Assert.Equal("[1,2]", WebCacher.Instance.GetCache("me/friends"));
			Assert.False(WebCacher.Instance.HasCache("me/photo"));
		}

		[Fact]
		public void A8_Rules_ImageCacheExpiryAndCleaning()
		{
			DalmelixServer.Server server;
			string cached = Serve(out server);
			EngineLoop.Frame();
			Fetch();
			Assert.Single(server.Requests);
			Restart();
			File.SetLastWriteTimeUtc(cached, DateTime.UtcNow.AddHours(-121)); // older than 120 h: shown, then fetched again
			Assert.Equal(64, Fetch().width);
			// The refetch is waited for on its own, because Fetch returned as soon as the cached
			// picture arrived.
			EngineLoop.RunUntil(() => server.Requests.Count == 2, 5f);
			Assert.Equal(2, server.Requests.Count);
			// A host that the web stub cannot reach fails, so Fetch waits its full 5 s and returns
			// null.
			Assert.Null(Fetch("https://offline.example/a.png")); // a failed download gives no picture

			// Moves the saved date of the last cleaning 16 days back before the restart.
			WelrinorPlayerPrefs.SetDate("LastClean", WelrinorPlayerPrefs.GetDate("LastClean", DateTime.MaxValue).AddDays(-16));
			Restart();
			DownloadImage.Instance.Initialize(); // 16 days after the first start the cache is emptied
			EngineLoop.Frame();
			Assert.False(File.Exists(cached));
		}
	}
}
