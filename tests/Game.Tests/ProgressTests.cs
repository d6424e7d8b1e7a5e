// Jobs E1-E6 (level config, scores and stars, map, unlocks, themes, map popups) through the game's own classes.
using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using Xunit;

namespace Game.Tests
{
	public class ProgressTests : GameTest
	{
		/// <summary>
		/// The ObscuredPrefs key under which the level config CSV is cached. E1 reads it after a
		/// download, and the version theory writes it directly to stand for an earlier download.
		/// </summary>
		const string CloudKey = "LevelConfigKeyGameLevelsConfig";

		/// <summary>
		/// Creates a named GameObject. When a parent is given, SetParent with worldPositionStays
		/// false keeps the new object's local transform values as they are.
		/// </summary>
		static GameObject Obj(string name, GameObject parent = null)
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent.transform, false);
			return go;
		}

		// A component with its serialized fields (name, value, ...) set as the scene holds them before Awake runs.
		static T Add<T>(GameObject go, params object[] fields) where T : Component
		{
			// Deactivating the object first holds back Awake and OnEnable of the new component.
			// Reactivating it afterwards runs them with the serialized fields already set, as a
			// loaded scene would.
			go.SetActive(false);
			var c = go.AddComponent<T>();
			// The fields are read as name and value pairs through Set, so the array must hold an
			// even count with a string name at each even index.
			for (int i = 0; i < fields.Length; i += 2) Set(c, (string)fields[i], fields[i + 1]);
			go.SetActive(true);
			return c;
		}

		// Arrival on the map after a won level: what the map scene holds for the popups, then its first seconds.
		static UnlockUI ArriveOnMap(int newUnlockedLevel, float seconds = 2)
		{
			// These are the same saved maximum and static NewUnlockedLevel that a won level
			// leaves. They are set before the managers below initialize, so their unlock state is
			// built from this level.
			LevelPlayerPrefs.SetMaxUnlockedLevel(newUnlockedLevel);
			LevelSelectController.NewUnlockedLevel = newUnlockedLevel;
			UnlockManager.Instance.Initialize();
			WelrinorMapAchievementManager.Instance.Initialize();
			WelrinorSingleton<TextStrings>.Instance.Initialize("EN");
			Place<SpineLoader>();
			// The unlock popup of the map's canvas: a boost item and a Spine preview under a tweened panel.
			var go = Obj("UnlockUI");
			Obj("Boost", go).AddComponent<BoostItem>();
			var spine = Obj("Spine", go);
			var unlockUI = Add<UnlockUI>(go, "spineParentObject", spine, "graphicsSpineAnim", Obj("Anim", spine).AddComponent<Spine.Unity.SkeletonGraphic>(),
				"shadowObj", Obj("Shadow", go), "welrinorAudioSource", Obj("Sound", go).AddComponent<WelrinorAudioSource>(),
				"myTweener", go.AddComponent<PlaneTweener>(), "titleText", Label<G2UText>(go.transform, "Title"), "descriptionText", Label(go.transform, "Text"));
			PlaceLoading(out _, out _);
			Add<GiftUI>(Obj("GiftUI"), "layover", Obj("Layover"));
			Place<ShowAdPopup>();
			Place<LevelSelectController>();
			// The map's first seconds play out here, including the popup checks. The play-dialog
			// test passes 0 so it can tap a map button before any time has run.
			EngineLoop.RunFor(seconds);
			return unlockUI;
		}

		// The theme panel of the map's canvas with its preview (a tweened Spine character) and the random-character
		// display, and the map's theme button that opens it.
		static ThemeUI PlaceThemeUI(out GameObject button)
		{
			var go = Obj("ThemeUI");
			// The panel gets a RectTransform as it would have on a canvas.
			go.AddComponent<RectTransform>();
			var preview = Obj("Preview", go);
			preview.AddComponent<TweenMe>();
			var random = Obj("Random", go).AddComponent<RandomCharacterThemeDisplay>();
			Add<CharactersUI>(Obj("CharactersUI", go), "randomChar", random);
			var ui = Add<ThemeUI>(go, "themePlane", Obj("Plane", go).AddComponent<PlaneTweener>(), "tabText", Label(go.transform, "Tab"),
				"lockedImg", Obj("Locked", go).AddComponent<Image>(), "nameText", Label(go.transform, "Name"), "lockDesc", Label(go.transform, "LockText"),
				"lockObj", Obj("Lock", go), "selectObj", Obj("Select", go), "selectedObj", Obj("Selected", go), "unlockImg", Obj("Unlock", go).AddComponent<Image>(),
				"shadow", Obj("Shadow", go), "skeletonGraphicsAnim", Obj("Anim", preview).AddComponent<Spine.Unity.SkeletonGraphic>(), "randomChar", random);
			button = Obj("ThemeButton");
			button.AddComponent<Button>();
			button.AddComponent<ThemeButton>();
			return ui;
		}

		/// <summary>
		/// Builds a one-level config with an optional version line, the header row, and level 1
		/// with Star2 and Star3 at two and three times Star1. For example, star1 111 gives 111, 222
		/// and 333. The Balls column is 31, which equals the AvgWinBalls 19 plus DiffScore 12 that
		/// E1 checks.
		/// </summary>
		static string Csv(int? version, int star1)
		{
			return (version == null ? "" : "version," + version + "\n") + "Level,Star1,Star2,Star3,AvgWinBalls,DiffCategory,DiffScore,Birds,Balls,Range\n"
				+ "1," + star1 + "," + (star1 * 2) + "," + (star1 * 3) + ",19,Easy,12,3,31,3\n";
		}

		[Fact]
		public void E1_LevelConfig_NewerCloudCopyIsDownloadedCachedAndPreferred()
		{
			// A temporary folder is served by StartServer. It holds a version 7 config at the ref
			// path, with a trailing malformed row for level 2.
			var folder = Directory.CreateTempSubdirectory().FullName;
			Directory.CreateDirectory(Path.Combine(folder, "game-data.example", "ref"));
			File.WriteAllText(Path.Combine(folder, "game-data.example", "ref", "GameLevelsConfig.csv"), Csv(7, 111) + "2,oops\n");
			var server = StartServer(folder);

			// As Loader.Start does.
			WelrinorSingleton<LevelsConfigDownloader>.Instance.Initialize();
			// Before the download finishes, level 1 still has the bundled first-star score of
			// 2000.
			GlobalData.LoadLevelData();
			Assert.Equal(2000, GlobalData.LevelConfigDataMap[1].StarOneScore);

			// The loop polls for up to five seconds until the downloaded copy, whose first-star
			// score is 111, has replaced the loaded map.
			Assert.True(EngineLoop.RunUntil(() => GlobalData.LevelConfigDataMap[1].StarOneScore == 111, 5));
			Assert.Equal(7, LevelsConfigDownloader.Instance.levelConfigVersion);
			Assert.Equal(333, GlobalData.LevelConfigDataMap[1].StarThreeScore);
			Assert.Equal(19 + 12, GlobalData.LevelConfigDataMap[1].Balls);
			// The malformed "2,oops" row adds no level, so only level 1 stays in the map.
			Assert.Single(GlobalData.LevelConfigDataMap);  // the bad row is skipped
			Assert.Contains(server.Requests, r => r.Path.Contains("/game-data.example/ref/GameLevelsConfig.csv"));
			// The cached text keeps its version line, which lets the version theory below compare
			// it on the next load.
			Assert.StartsWith("version,7", ObscuredPrefs.GetString(CloudKey));
		}

		[Theory]
		[InlineData(null, 2000)]  // a cached copy without a version line: the bundled one (version 1)
		[InlineData(1, 2000)]     // same version: the bundled one
		[InlineData(2, 111)]      // newer: the cached cloud copy
		public void LevelConfig_CachedCloudCopyWinsOnlyWithAHigherVersion(int? cloudVersion, int star1)
		{
			// Seeds the cache directly, so no download is needed for this load.
			ObscuredPrefs.SetString(CloudKey, Csv(cloudVersion, 111));
			GlobalData.LoadLevelData();
			Assert.Equal(star1, GlobalData.LevelConfigDataMap[1].StarOneScore);
			// The loaded version is the higher of the bundled 1 and the cached version, with a
			// missing version line counted as 0. For example, null gives 1, and 2 gives 2.
			Assert.Equal(Math.Max(1, cloudVersion ?? 0), LevelsConfigDownloader.Instance.levelConfigVersion);
		}

		[Fact]
		public void E2_Stars_BestScoresAndUnlocksShowInTheTotalStarsText()
		{
			GlobalData.LoadLevelData();  // levels 1 and 2: stars at 2000, 4000, 6000
			// As GameplayController.Win records a won level.
			LevelPlayerPrefs.SetScore(1, 4500);
			LevelPlayerPrefs.SetScore(1, 100);
			LevelPlayerPrefs.SetScore(2, 6000);
			LevelPlayerPrefs.SetUnlock(3);
			var text = new GameObject("TotalStars").AddComponent<Text>();
			text.gameObject.AddComponent<TotalStarsCounter>();
			// One frame lets TotalStarsCounter start and write its text.
			EngineLoop.Frame();
			// 4500 clears 2000 and 4000 for 2 stars, and 6000 gives 3, for 5 in all. The 9 is
			// three stars for each of levels 1 to 3, with level 3 counted after SetUnlock.
			Assert.Equal("5/9", text.text);
			Assert.Equal(4500, LevelPlayerPrefs.GetScore(1));
		}

		[Fact]
		public void E3_Map_OpeningTheMapLoadsTheWorldOfTheFurthestLevel_ATapOnAnUnlockedLevelStartsIt()
		{
			LevelPlayerPrefs.SetMaxUnlockedLevel(25);
			UnlockManager.Instance.Initialize();
			var strings = WelrinorSingleton<TextStrings>.Instance;
			var sprites = Place<SpriteLoader>();
			sprites.effects.gateWall = Obj("GateWall", sprites.gameObject);
			var loading = PlaceLoading(out var anim, out var clip);
			// Each registered scene index has a builder that runs when the engine loads it. Index
			// 4 builds the map manager, and index 10 builds the world scene that holds levels 21
			// to 40.
			EngineLoop.RegisterScene(4, "Map", () => Place<MapWorldManager>());
			EngineLoop.RegisterScene(10, "MapWorld002", MapWorldScene);
			EngineLoop.Frame();

			// Starts the transition to scene 4; the scene loads while the snow covers the screen.
			loading.ShowLevelLoadingEffect(4);  // as HomeCanvas.Play does
			Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Trans-Begins"));
			clip.AnimationEvent(0);  // the snow covers the screen
			Assert.True(EngineLoop.RunUntil(() => anim.GetCurrentAnimatorStateInfo(0).IsName("Trans-End"), 3));
			Assert.False(loading.IsSnowFlakeHidden());
			// Event 1 is the clip's end, and only then is the snowflake hidden.
			clip.AnimationEvent(1);
			Assert.True(loading.IsSnowFlakeHidden());

			Assert.Equal(4, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
			// worlds[2] spans levels 21 to 40, so the furthest level 25 lies in it. Its y offset
			// equals WORLD_Y_SIZE to three decimal places.
			var world = MapWorldManager.Instance.worlds[2];
			Assert.Equal(new[] { 21, 40 }, new[] { world.minLevel, world.maxLevel });
			Assert.Equal("25", world.GetLevel(25).MapName.text);
			Assert.Equal(MapWorldManager.WORLD_Y_SIZE, world.transform.localPosition.y, 3);
			Assert.Equal("Complete level 40 to unlock", world.GetComponentInChildren<GateItem>().GetComponentInChildren<TMPro.TextMeshPro>().text);
			// The gate gets a third child when SpriteLoader's gateWall is put up as a closed wall.
			Assert.Equal(3, world.GetComponentInChildren<GateItem>().transform.childCount);  // the closed wall was put up

			// A tap on a level button: a locked level is refused; with no life left the life shop opens; else the level
			// starts with one life fewer, behind the loading screen.
			Popups(out var lifeShop);
			// The Game scene has no builder, so loading it only changes the active build index.
			EngineLoop.RegisterScene(5, "Game", null);
			// Level 26 is past the furthest unlocked level 25, so this tap must not start it.
			Tap(world.GetLevel(26));
			ItemManager.Lifes = 0;
			Tap(world.GetLevel(25));
			EngineLoop.RunFor(1);
			// With no lives the loading screen stays hidden, and the life shop opens showing 0/5.
			Assert.True(loading.IsSnowFlakeHidden());
			Assert.Equal("0/5", lifeShop.lifeCount.GetComponent<Text>().text);
			ItemManager.Lifes = 5;
			Tap(world.GetLevel(25));
			// A successful start takes one life and sets the current level before the scene
			// changes.
			Assert.Equal(4, ItemManager.Lifes);
			Assert.Equal(25, GlobalData.GetCurrentLevel());
			clip.AnimationEvent(0);
			Assert.True(EngineLoop.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 5, 3));
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void E3_Map_TheQueuedPlayDialogOpensAfterThePopups_CloseLeavesTheMap_AMapButtonTappedFirstKeepsItClosed(bool tapThemeFirst)
		{
			// The play dialog is queued before the map exists, as a game screen would leave it.
			LevelSelectController.ShowPlayDialog(33);
			PlaceDialogs();
			PlaceSound();
			BubbleThemeManager.Instance.Initialize();
			var theme = PlaceThemeUI(out var button);
			// Zero seconds on arrival, so the theme button can be tapped before the popups have
			// run.
			ArriveOnMap(33, 0);
			int lives = ItemManager.Lifes;
			if (tapThemeFirst) Tap(button.transform);
			EngineLoop.RunFor(2);

			var dialog = UnityEngine.Object.FindObjectOfType<WelrinorDialogUI>();
			// If the theme panel opened first, the queued dialog is dropped rather than shown.
			// Either way the queue flag ends cleared.
			Assert.Equal(tapThemeFirst, theme.themePlane.gameObject.activeSelf);
			Assert.Equal(!tapThemeFirst, dialog != null);
			Assert.False(LevelSelectController.needShowPlayDialog);
			if (dialog != null)
			{
				Assert.Equal("Level 33", dialog.titleText.Get());
				dialog.ButtonClicked(string.Empty);  // its close button
				EngineLoop.RunFor(2);
				Assert.Null(UnityEngine.Object.FindObjectOfType<WelrinorDialogUI>());
				// Closing the dialog costs no life and loads build index 0, leaving the map.
				Assert.Equal(lives, ItemManager.Lifes);
				Assert.Equal(0, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
			}
		}

		[Fact]
		public void E4_Unlocks_TheGateOfTheWorldBelowOpensAfterItsLastLevelIsWon()
		{
			// As GameplayController.Win leaves it after level 40.
			LevelPlayerPrefs.SetMaxUnlockedLevel(41);
			LevelSelectController.NewUnlockedLevel = 41;
			UnlockManager.Instance.Initialize();
			WelrinorMapAchievementManager.Instance.Initialize();
			var sprites = Place<SpriteLoader>();
			// The gate wall prefab gets an animator, a disabled light animator under it, and an
			// event listener. This lets the test drive the opening animation.
			var wall = sprites.effects.gateWall = Obj("GateWall", sprites.gameObject);
			wall.AddComponent<Animator>();
			Obj("Light", wall).AddComponent<Animator>().enabled = false;
			wall.AddComponent<AnimationEventListener>();
			var loading = PlaceLoading(out var anim, out var clip);
			EngineLoop.RegisterScene(4, "Map", () =>
			{
				Add<GiftUI>(Obj("GiftUI"), "layover", Obj("Layover"));
				Place<ShowAdPopup>();
				Place<MapWorldManager>();
			});
			EngineLoop.RegisterScene(10, "MapWorld002", MapWorldScene);
			EngineLoop.RegisterScene(11, "MapWorld003", MapWorldScene);
			EngineLoop.Frame();

			loading.ShowLevelLoadingEffect(4);
			clip.AnimationEvent(0);
			Assert.True(EngineLoop.RunUntil(() => anim.GetCurrentAnimatorStateInfo(0).IsName("Trans-End"), 3));
			clip.AnimationEvent(1);
			var gate = MapWorldManager.Instance.worlds[2].GetComponentInChildren<GateItem>();
			// Inactive children are included. Index 0 is the wall's animator and index 1 is the
			// light's.
			var openingWall = gate.GetComponentsInChildren<Animator>(true);
			Assert.True(EngineLoop.RunUntil(() => openingWall[0].GetBool("openGate"), 3));
			Assert.True(openingWall[1].enabled);
			// While the gate opens, map scrolling and the level indicator are held.
			Assert.False(TouchScroller.Enabled);
			Assert.False(ShowAdPopup.Instance.CanMoveLevelIndicator());

			// When the opening clip ends, the gate hides, input is released, and the next world's
			// gate is active.
			gate.GetComponentInChildren<AnimationEventListener>().AnimationEvent(0);  // the wall's opening clip ends
			Assert.False(gate.gameObject.activeSelf);
			Assert.True(TouchScroller.Enabled);
			Assert.True(ShowAdPopup.Instance.CanMoveLevelIndicator());
			Assert.True(MapWorldManager.Instance.worlds[3].GetComponentInChildren<GateItem>().gameObject.activeSelf);
		}

		[Fact]
		public void E5_Themes_TheChosenCharacterAndDragonAreSavedAndKeptAcrossRuns()
		{
			LevelPlayerPrefs.SetMaxUnlockedLevel(25);
			UnlockManager.Instance.Initialize();
			BubbleThemeManager.Instance.Initialize();
			WelrinorSingleton<TextStrings>.Instance.Initialize("EN");
			PlaceSound();
			Place<SpineLoader>();
			var ui = PlaceThemeUI(out var button);
			EngineLoop.Frame();

			Tap(button.transform);
			Assert.True(ui.themePlane.gameObject.activeSelf);
			// Random is the initial choice, so the selected marker shows at once.
			Assert.True(ui.selectedObj.activeSelf);  // Random, the choice so far
			// Next steps the preview to the following character. The select button shows because
			// it is unlocked but not chosen.
			ui.Next();
			Assert.Equal(CharacterTheme.PlrCharacter_1.GetName(), ui.nameText.Get());
			Assert.True(ui.selectObj.activeSelf);
			ui.SelectClicked();
			Assert.True(ui.selectedObj.activeSelf);
			ui.TabClicked(ThemeUI.TabType.DRAGON);
			ui.Next();
			ui.SelectClicked();
			Assert.True(ui.selectedObj.activeSelf);
			// The next dragon is locked at this furthest level of 25, so the lock description
			// shows its level.
			ui.Next();
			Assert.True(ui.lockObj.activeSelf);
			Assert.EndsWith(" 40", ui.lockDesc.Get());  // Minion_Second comes at level 40

			// Restart starts a fresh run with saved preferences kept, so the themes reload from
			// what SelectClicked saved.
			Restart();
			BubbleThemeManager.Instance.Initialize();
			Assert.Equal(CharacterTheme.PlrCharacter_1, BubbleThemeManager.Instance.charTheme);
			Assert.Equal(EnemyTheme.Minion_First, BubbleThemeManager.Instance.dragTheme);
		}

		[Fact]
		public void E6_MapPopups_ANewBoostIsShownOnArrival()
		{
			var ui = ArriveOnMap(30);
			Assert.True(ui.gameObject.activeSelf);
			// Level 30 brings the Arrow boost, and the popup shows its item, name and description.
			Assert.Equal(BoostType.Arrow, ui.boostItem.me);
			Assert.True(ui.boostItem.gameObject.activeSelf);
			Assert.Equal(BoostType.Arrow.GetName(), ui.titleText.Get());
			Assert.Equal(BoostType.Arrow.GetDescription(), ui.descriptionText.Get());
		}

		[Theory]
		[InlineData(33, null)]  // nothing comes at 33: no unlock popup
		[InlineData(18, Animals.Bg_Creature_3)]
		[InlineData(40, EnemyTheme.Minion_Second)]
		[InlineData(45, CharacterTheme.PlrCharacter_2)]
		public void MapPopups_TheUnlockPopupShowsOnlyWhatTheNewLevelBrings(int level, object brought)
		{
			var ui = ArriveOnMap(level);
			// The indicator may move once the unlock popup has decided whether to show.
			Assert.True(ShowAdPopup.Instance.CanMoveLevelIndicator());  // the choice was made
			// The popup is active only when the arriving level brings an animal, dragon or
			// character. The description then names it.
			Assert.Equal(brought != null, ui.gameObject.activeSelf);
			if (brought is Animals a) Assert.Equal(a.GetName(), ui.descriptionText.Get());
			if (brought is EnemyTheme e) Assert.Equal(e.GetName(), ui.descriptionText.Get());
			if (brought is CharacterTheme c) Assert.Equal(c.GetName(), ui.descriptionText.Get());
		}

		[Fact]
		public void Unlocks_ComeByLevelAndAreAnnouncedOnlyAtTheFurthestLevel()
		{
			LevelPlayerPrefs.SetMaxUnlockedLevel(45);
			var unlocks = UnlockManager.Instance;
			unlocks.Initialize();
			// With the maximum at 45, the items of level 45 and below are unlocked, and later ones
			// are not.
			Assert.True(unlocks.IsUnlocked(CharacterTheme.PlrCharacter_2));
			Assert.False(unlocks.IsUnlocked(CharacterTheme.PlrCharacter_3));
			Assert.True(unlocks.IsUnlocked(EnemyTheme.Minion_Second));
			Assert.False(unlocks.IsUnlocked(BoostType.DoubleScore));
			Assert.True(unlocks.IsUnlocked(Animals.Bg_Creature_3));
			// Passing true limits the result to the furthest level, so 45 yields its character but
			// 30 yields BoostType.None.
			Assert.Equal(CharacterTheme.PlrCharacter_2, unlocks.ToUnlockCharacterTheme(45, true));
			Assert.Equal(BoostType.Arrow, unlocks.ToUnlockBoost(30));
			Assert.Equal(BoostType.None, unlocks.ToUnlockBoost(30, true));  // 30 is behind the furthest level
			Assert.True(unlocks.IsGateUnlocked(1));  // gates at 21, 41, 61, ...
			// Gate 1 is open at 45, and region 2 is the first still locked. 60 is the last level
			// the camera may reach before that gate.
			Assert.Equal(2, unlocks.GetFirstLockedGateRegion());
			Assert.Equal(60, unlocks.GetCamLockLevel());
		}

		[Theory]
		[InlineData(1, 1999, 0)]
		[InlineData(1, 2000, 1)]
		[InlineData(1, 5999, 2)]
		[InlineData(1, 9000, 3)]
		[InlineData(4001, 9000, 0)]  // no such level in the config
		public void Stars_ComeFromTheLevelsThresholds(int level, int score, int stars)
		{
			GlobalData.LoadLevelData();
			// Thresholds are 2000, 4000 and 6000. So 1999 gives 0, 2000 gives 1, 5999 gives 2 and
			// 9000 gives 3. A level missing from the config gives 0.
			Assert.Equal(stars, LevelPlayerPrefs.GetStar(level, score));
		}

		[Fact]
		public void ScoreManager_CloudLevelUnlocksLevelsAndANewUnlockIsSubmitted()
		{
			// STUB_USER gives the stub game service a signed-in player for this test.
			Environment.SetEnvironmentVariable("STUB_USER", "p1:Player");
			GlobalData.LoadLevelData();
			WelrinorSingleton<WelrinorEventManager>.Instance.Initialize();
			var services = UM_GameServiceManager.Instance;
			services.Connect();  // the record another device left on the game service
			EngineLoop.Frame();
			// Score 30 is submitted as the level record of another device.
			services.SubmitScore("LevelScore", 30, 0);

			ScoreManager.Instance.Initialize();
			services.Connect();  // as LoginManager signs in
			// After sign-in, ScoreManager reads the record of 30 and raises the local maximum to
			// it.
			EngineLoop.RunFor(6);
			Assert.Equal(30, LevelPlayerPrefs.GetMaxUnlockedLevel());
			Assert.Equal(1, LevelPlayerPrefs.GetStar(10));  // levels passed elsewhere get a one-star score
			Assert.Equal(0, LevelPlayerPrefs.GetScore(30)); // the furthest unlocked one is not played yet
			// SetUnlock returns false for a level at or below the saved maximum.
			Assert.False(LevelPlayerPrefs.SetUnlock(12));

			// A new furthest level is submitted to the service as the level score and is stored
			// under HIGH_SCORE_PP.
			Assert.True(LevelPlayerPrefs.SetUnlock(31));  // as GameplayController.Win unlocks the next level
			Assert.Equal(31, services.GetCurrentPlayerScore("LevelScore", UM_TimeSpan.ALL_TIME, UM_CollectionType.FRIENDS).LongScore);
			Assert.Equal(31, ObscuredPrefs.GetLong(ScoreManager.HIGH_SCORE_PP));
		}
	}
}
