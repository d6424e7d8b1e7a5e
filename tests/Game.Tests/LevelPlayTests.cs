// Jobs F1-F7: the level screen around the shooter core (set-up, score board, continue, tutorials, reactions,
// board effects, leaving a level). Each test places what the game scene holds, as the scene sets it, and runs
// the level from GameplayController.Start; the shooter core (not in the game) is stood for by setting the
// controller's state it would set (balls left, score, the loaded bubble).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Welrinor;
using Welrinor.BubbleShooter.DragonBall;
using Xunit;

namespace Game.Tests
{
	public class LevelPlayTests : GameTest
	{
		GameplayController gc;
		GameSceneController scene;
		LevelCharacterManager chars;
		GameplayAnimReporter reporter;
		ContinueUI cont;

		// A new object under parent; an inactive one wakes when activated, after its fields are set.
		static GameObject Obj(Component parent, string name = "Object", bool active = true)
		{
			var go = new GameObject(name);
			go.SetActive(active);
			if (parent != null) go.transform.SetParent(parent.transform, false);
			return go;
		}

		static string AnimOf(Component c)
		{
			return c.GetComponentInChildren<SkeletonAnimation>(true).AnimationName;
		}

		// The game scene of a level: the managers the loader initialized, then the level's objects.
		void PlaceLevel(int level, int balls = 30, int birds = 2)
		{
			GlobalData.LevelConfigDataMap = new Dictionary<int, GlobalData.LevelConfigData> { { level, new GlobalData.LevelConfigData(level, birds, balls, 1000, 2000, 3000) } };
			GlobalData.SetCurrentLevel(level);
			WelrinorSingleton<WelrinorUpdateManager>.Instance.Initialize();
			WelrinorSingleton<WelrinorSetting>.Instance.Initialize();
			WelrinorSingleton<ItemManager>.Instance.Initialize();
			WelrinorSingleton<UnlockManager>.Instance.Initialize();
			WelrinorSingleton<BoostManager>.Instance.Initialize();
			WelrinorSingleton<LevelUpMonitor>.Instance.Initialize();
			WelrinorSingleton<BubbleThemeManager>.Instance.Initialize();
			WelrinorSingleton<WelrinorQuestManager>.Instance.Initialize();
			PlaceSound();
			Place<SpriteLoader>();
			PlaceToast();
			reporter = Place<GameplayAnimReporter>();

			foreach (var theme in new[] { CharacterTheme.PlrCharacter_1, CharacterTheme.PlrCharacter_3 })
			{
				var go = Prefab("Players/" + theme);
				var item = go.AddComponent<CharacterItem>();
				Set(item, "spineAnimation", go.AddComponent<SkeletonAnimation>());
				Set(item, "audioSource", go.AddComponent<WelrinorAudioSource>());
				Set(item, "shadow", Obj(item, "shadow"));
			}
			foreach (var theme in new[] { EnemyTheme.Minion_First, EnemyTheme.Minion_Second })
			{
				var go = Prefab("Enemies/" + theme);
				go.AddComponent<WelrinorAudioSource>();
				var item = go.AddComponent<DragonItem>();
				item.me = theme;
				Set(item, "spineAnimation", go.AddComponent<SkeletonAnimation>());
			}

			var root = new GameObject("Characters");
			root.SetActive(false);
			Child<CharacterItemSpawner>(root.transform).me = CharacterTheme.PlrCharacter_1;
			Child<CharacterItemSpawner>(root.transform).me = CharacterTheme.PlrCharacter_3;
			foreach (var theme in new[] { EnemyTheme.Minion_First, EnemyTheme.Minion_Second })
			{
				var spawner = Child<DragonItemSpawner>(root.transform, theme.ToString());
				spawner.me = theme;
				spawner.dragonPath = new[] { Obj(spawner).transform, Obj(spawner).transform, Obj(spawner).transform };
			}
			var face = Child<BabyBirdItem>(root.transform, "Pink");
			face.me = RescueBirdTheme.FlyAway_Bird_Pink;
			face.gameObject.AddComponent<SkeletonAnimation>();
			var bird = Inactive<BabyBirdController>("Bird", root.transform);
			bird.audioSource = bird.gameObject.AddComponent<WelrinorAudioSource>();
			var landing = Child<Image>(null, "Landing");
			landing.rectTransform.sizeDelta = new Vector2(1f, 1f);
			landing.transform.position = new Vector3(5f, -2f, 0f);
			bird.landingAreas = new[] { landing };
			chars = root.AddComponent<LevelCharacterManager>();
			root.SetActive(true);

			scene = Inactive<GameSceneController>("GameScene");
			scene.PauseMenu = Obj(scene, "Pause", false);
			scene.WinMenu = Obj(scene, "Win", false);
			scene.LoseMenu = Obj(scene, "Lose", false);
			scene.settingButton = Child<Button>(scene, "Setting");
			foreach (var f in new[] { "scoreObj", "birdCountObj" })
				Set(scene, f, Obj(scene, f));
			Set(scene, "topPanel", Child<TweenMe>(scene, "Top"));
			Set(scene, "bottomPanel", Child<TweenMe>(scene, "Bottom"));
			var bar = Child<GridLayoutGroup>(scene, "Boosters");
			for (int i = 0; i < 4; i++) Obj(bar);
			Set(scene, "boosterBar", bar);
			cont = Inactive<ContinueUI>("Continue", scene);
			Tweener<PlaneTweener>(cont);
			scene.ContinueMenu = cont.gameObject;
			cont.gameSceneController = scene;
			cont.timer = Child<CountdownTimer>(cont);
			cont.timer.fillImage = Child<Image>(cont.timer);
			cont.timer.timeText = Child<TextMeshProUGUI>(cont.timer);
			cont.costText = Child<TextMeshProUGUI>(cont, "Cost");
			cont.description = Label(cont, "Description");
			Set(cont, "audioSource", Child<WelrinorAudioSource>(cont, "Audio"));
			scene.gameObject.SetActive(true);

			gc = Place<GameplayController>();
		}

		// A level entered through the game scene's load and won as the shooter core ends it: every bird rescued.
		void WinLevel(int level)
		{
			WelrinorSceneManager.LoadSceneAsync((int)WelrinorSceneEnum.GameScene);
			EngineLoop.RunFor(0.5f);
			PlaceLevel(level);
			EngineLoop.Frame();
			gc.currentScore = 2500;
			reporter.BirdLanded();
			reporter.BirdLanded();
			EngineLoop.Frame();
		}

		static WelrinorDialogButton Yes()
		{
			return UnityEngine.Object.FindObjectOfType<WelrinorExitDialogUI>().GetComponentsInChildren<WelrinorDialogButton>()[0];
		}

		[Fact]
		public void F1_LevelSetUp_SpawnsTheChosenCharacterTheLevelDragonAndTheRegionView()
		{
			// The background and music bundles the game ships in StreamingAssets (blank, as all art here).
			Directory.CreateDirectory(Application.streamingAssetsPath);
			foreach (var bundle in new[] { WelrinorAssetBundleManager.GAME_BG_BUNDLE_NAME, WelrinorAssetBundleManager.GAME_MUSIC_BUNDLE_NAME })
				File.WriteAllText(Path.Combine(Application.streamingAssetsPath, bundle), "");
			WelrinorSingleton<BubbleThemeManager>.Instance.SetTheme(CharacterTheme.PlrCharacter_3);
			PlaceLevel(40);
			var music = Place<BgMusicManager>();
			music.s1 = Child<WelrinorAudioSource>(music, "s1");
			music.s2 = Child<WelrinorAudioSource>(music, "s2");
			SpriteLoader.Instance.views = new[]
			{
				new SpriteLoader.GameView { wallColor = WallColor.WHITE, topBgName = "upper-beach", bgClipName = "Farm12" },
				new SpriteLoader.GameView { wallColor = WallColor.BLACK, topBgName = "upper-forest", bgClipName = "Forest1" },
			};
			var theme = Inactive<LevelThemeManager>("Theme");
			theme.topBg = Child<SpriteRenderer>(theme);
			theme.walls = new[] { Child<SpriteRenderer>(theme), Child<SpriteRenderer>(theme) };
			theme.gameObject.SetActive(true);

			EngineLoop.RunFor(4f);

			Assert.Equal(CharacterTheme.PlrCharacter_3, chars.selectedCharacter.me);
			Assert.True(chars.selectedCharacter.gameObject.activeInHierarchy);
			Assert.StartsWith("Idle", AnimOf(chars.selectedCharacter));
			Assert.Equal(EnemyTheme.Minion_Second, chars.selectedDragon.me);
			Assert.Same(chars.GetComponentsInChildren<DragonItemSpawner>()[1].dragonPath, chars.dragonPath);
			Assert.Equal("Idle", AnimOf(chars.selectedDragon));
			Assert.Equal("upper-forest", theme.topBg.sprite.name);
			Assert.All(theme.walls, w => Assert.Equal(new Color(0.1f, 0.1f, 0.1f, 1f), w.color));
			Assert.Equal("Forest1", music.s1.GetComponent<AudioSource>().clip.name);
		}

		GameplayScoreBoard PlaceScoreBoard()
		{
			var board = Inactive<GameplayScoreBoard>("ScoreBoard");
			board.controller = gc;
			board.scoreText = Label(board, "Score");
			board.progressBar = Child<Image>(board, "Bar");
			board.fillStar = Resources.Load<Sprite>("fillStar");
			board.emptyStar = Resources.Load<Sprite>("emptyStar");
			board.StarTargetFlags = Enumerable.Range(0, 3).Select(i =>
			{
				var flag = Child<Image>(board, "Star" + i);
				flag.gameObject.AddComponent<Animation>();
				return flag.gameObject;
			}).ToArray();
			board.gameObject.SetActive(true);
			gc.scoreBoard = board;
			return board;
		}

		[Fact]
		public void F2_ScoreBoard_FillsTheStarsAndTheBarAsTheScoreGrows()
		{
			PlaceLevel(3);
			var board = PlaceScoreBoard();
			EngineLoop.Frame();
			Assert.All(board.StarTargetFlags, f => Assert.Same(board.emptyStar, f.GetComponent<Image>().sprite));

			gc.currentScore = 2100;
			EngineLoop.RunFor(0.2f);

			var stars = board.StarTargetFlags.Select(f => f.GetComponent<Image>()).ToArray();
			Assert.Same(board.fillStar, stars[0].sprite);
			Assert.Same(board.fillStar, stars[1].sprite);
			Assert.Same(board.emptyStar, stars[2].sprite);
			Assert.True(stars[1].GetComponent<Animation>().isPlaying);
			Assert.Equal(0.7f, board.progressBar.fillAmount, 3);
			Assert.Equal("2100", board.scoreText.Get());
		}

		[Fact]
		public void F3_Continue_OffersBallsForGemsWhenTheBallsRunOut_ThenLosesWhenTheTimerEnds()
		{
			PlaceLevel(150);
			ItemManager.Gems = 100;
			var button = Child<Button>(cont, "ContinueButton");
			button.onClick.AddListener(cont.ContinuePressed);
			EngineLoop.Frame();

			gc.remainBubbleShoot = 0;
			EngineLoop.RunFor(0.5f);
			Assert.True(scene.ContinueMenu.activeSelf);
			Assert.Equal("60", cont.costText.text);
			Assert.False(gc.IsGameTouchable());

			button.onClick.Invoke();
			Assert.Equal(9, gc.remainBubbleShoot);
			Assert.Equal(40, ItemManager.Gems);
			Assert.False(scene.ContinueMenu.activeSelf);
			Assert.True(gc.IsGameTouchable());

			gc.remainBubbleShoot = 0;
			EngineLoop.RunFor(0.5f);
			Assert.Equal("70", cont.costText.text);
			EngineLoop.RunFor(ContinueUI.CONTINUE_TIME + 1f);
			Assert.False(scene.ContinueMenu.activeSelf);
			Assert.True(scene.LoseMenu.activeSelf);
			Assert.True(gc.gameEnded);
			Assert.Contains(SA.Analytics.Google.Manager.Instance.SentHits, h => h.Contains("ea=Lose") && h.Contains("150"));
		}

		[Theory]
		[InlineData(1, 0, 50)]
		[InlineData(101, 0, 60)]
		[InlineData(901, 0, 100)]
		[InlineData(1, 250, 65)]
		[InlineData(901, 2000, 350)]
		public void ContinuePrice_RisesWithTheLevelAndTheGemsHeld_UpToTheCap(int level, int gems, int price)
		{
			PlaceLevel(level);
			ItemManager.Gems = gems;
			EngineLoop.Frame();
			scene.ShowContinueMenu(true);
			Assert.Equal(price.ToString(), cont.costText.text);
		}

		NewBallHelper PlaceHelper()
		{
			foreach (var f in typeof(NewBallHelper.PrefabNames).GetFields().Where(f => f.IsLiteral))
			{
				var go = Prefab((string)f.GetValue(null));
				Obj(go.transform, "Hand");
				go.AddComponent<Animator>();
				Tweener<PlaneTweener>(go.transform);
				var close = Child<WelrinorButtonInteractable>(go.transform, "Close");
				Set(go.AddComponent<ButtonEventBinder>(), "button", close);
			}
			var helper = Inactive<NewBallHelper>("NewBallHelper");
			helper.content = Child<PlaneTweener>(helper, "Content");
			helper.icon = Child<Image>(helper.content, "Icon");
			helper.title = Label(helper.content, "Title");
			helper.description = Label(helper.content, "Description");
			helper.tutorialParent = Obj(helper, "Tutorials");
			helper.gameObject.SetActive(true);
			return helper;
		}

		[Fact]
		public void F4_Tutorial_PausesTheFirstLevelUntilTheTutorialIsTapped()
		{
			PlaceLevel(1);
			var helper = PlaceHelper();
			EngineLoop.Frame();

			var tutorial = helper.tutorialParent.GetComponentInChildren<Animator>();
			Assert.Equal("Tutorial-Aim(Clone)", tutorial.name);
			Assert.True(gc.gamePaused);
			Assert.Equal(0f, Time.timeScale);
			EngineLoop.RunFor(3f);
			Assert.True(tutorial.GetBool("Play_Tutorial"));

			Tap(tutorial.GetComponentInChildren<WelrinorButtonInteractable>());
			EngineLoop.RunFor(1f);
			Assert.True(helper == null);
			Assert.False(gc.gamePaused);
			Assert.Equal(1f, Time.timeScale);
			Assert.True(gc.IsGameTouchActive);
		}

		[Theory]
		[InlineData(2, "Tutorial-Rescue-Birds(Clone)")]
		[InlineData(4, "Tutorial-Swap(Clone)")]
		[InlineData(7, "Tutorial-Powerup-Bomb(Clone)")]
		[InlineData(12, "BLACK_STONE")]
		[InlineData(3, null)]
		public void TheTutorialOrNewBallHelpThatALevelShows(int level, string shown)
		{
			PlaceLevel(level);
			LevelPlayerPrefs.SetUnlock(level);
			var helper = PlaceHelper();
			EngineLoop.RunFor(0.5f);

			if (shown == null)
			{
				Assert.True(helper == null);
				Assert.False(gc.gamePaused);
				return;
			}
			Assert.True(gc.gamePaused);
			if (level == 12)
			{
				Assert.True(helper.content.gameObject.activeSelf);
				Assert.Equal(NewBallHelper.GetBubbleName(BubbleType.BLACK_STONE) + ": " + NewBallHelper.GetBubbleHelp(BubbleType.BLACK_STONE), helper.description.Get());
			}
			else
				Assert.Contains(helper.GetComponentsInChildren<Animator>(), a => a.name == shown);
		}

		[Fact]
		public void F5_Reactions_ReachTheCharacterAndTheDragon()
		{
			PlaceLevel(40);
			EngineLoop.RunFor(4f);
			var character = chars.selectedCharacter;

			reporter.Aim();
			Assert.Equal("Aim", AnimOf(character));
			reporter.Throw();
			EngineLoop.RunFor(2f);
			Assert.StartsWith("Idle", AnimOf(character));

			reporter.Lose();
			Assert.Equal("Continue", AnimOf(character));
			Assert.Equal("Continue", AnimOf(chars.selectedDragon));
			reporter.Continue();
			Assert.StartsWith("Idle", AnimOf(character));
			Assert.Equal("Idle", AnimOf(chars.selectedDragon));
		}

		[Fact]
		public void RescuedBird_KeepsALoseThatCameWhileFlying_AndWalksOnAfterBeingHappy()
		{
			PlaceLevel(3);
			EngineLoop.Frame();
			LevelCharacterManager.SpawnBabyBirdAt(Vector3.zero, RescueBirdTheme.FlyAway_Bird_Pink);
			var bird = UnityEngine.Object.FindObjectsOfType<BabyBirdController>().Single(b => b.gameObject.activeSelf);
			EngineLoop.RunFor(1f);
			reporter.Lose();
			EngineLoop.RunFor(7f);
			Assert.Equal(1, reporter.birdLanded);
			Assert.Equal("Continue", AnimOf(bird));

			reporter.Continue();
			Assert.True(EngineLoop.RunUntil(() => AnimOf(bird) == "Walk", 10f));
			reporter.SpecialAnim(SpecialState.Fast);
			Assert.Equal("Happy rescued", AnimOf(bird));
			EngineLoop.RunFor(1.5f);
			Assert.Equal("Walk", AnimOf(bird));
		}

		[Fact]
		public void F6_BombRadius_GathersTheBubblesUnderItsCells()
		{
			PlaceLevel(3);
			var board = Place<BubbleBoard>();
			var bubbles = new[] { new Vector3(0f, 0f), new Vector3(0.6f, 0f), new Vector3(0.3f, 0.52f), new Vector3(1.2f, 0f) }
				.Select(p => { var b = Child<Bubble>(board); b.transform.position = p; return b; }).ToArray();
			gc._bubbleBoard = board;
			gc._shootArrow = Place<ArrowController>();
			var radius = PlaceRadius();
			EngineLoop.Frame();

			radius.SetPosition(bubbles[0]);
			Assert.True(gc._shootArrow.useBombRadius);
			EngineLoop.Frame();
			var hit = radius.GetNormalBombList();

			Assert.Equal(new HashSet<Bubble>(bubbles.Take(3)), new HashSet<Bubble>(hit));
			Assert.False(gc._shootArrow.useBombRadius);
			Assert.False(radius.EnableCheckingForNormalBomb);
		}

		// The blast area: a cell on the bomb's place and the six around it.
		static BombRadius PlaceRadius()
		{
			var radius = Place<BombRadius>();
			var cells = new[] { Vector3.zero, new Vector3(0.6f, 0f), new Vector3(-0.6f, 0f), new Vector3(0.3f, 0.52f), new Vector3(-0.3f, 0.52f), new Vector3(0.3f, -0.52f), new Vector3(-0.3f, -0.52f) };
			foreach (var p in cells)
			{
				var cell = Child<BombRadii>(radius);
				cell.transform.localPosition = p;
				cell.ThinOverlay = Resources.Load<Sprite>("thin");
				cell.ThickOverlay = Resources.Load<Sprite>("thick");
				Child<SpriteRenderer>(cell, "Overlay");
			}
			return radius;
		}

		[Fact]
		public void BombRadius_WhileABombIsAimed_ShowsTheCellsInsideTheWalls_ThickOverBubbles()
		{
			PlaceLevel(3);
			var board = Place<BubbleBoard>();
			var bubble = Child<Bubble>(board);
			bubble.transform.position = new Vector3(2.1f, 0f);
			gc._bubbleBoard = board;
			gc._shootArrow = Place<ArrowController>();
			var radius = PlaceRadius();
			radius.transform.position = new Vector3(2.7f, 0f);
			gc._loadedBubble = Place<Bubble>();
			gc._loadedBubble.ID = BubbleIds.BOMB;
			gc._usingArrow = gc._displayingArrow = gc._shootArrow.useBombRadius = true;
			EngineLoop.Frame();
			EngineLoop.Frame();

			var overlays = radius.GetComponentsInChildren<BombRadii>().Select(c => c.transform.GetChild(0).GetComponent<SpriteRenderer>()).ToArray();
			var inside = overlays.Where(o => o.transform.position.x <= GameplayController.RightWall).ToArray();
			Assert.All(inside, o => Assert.True(o.gameObject.activeSelf && o.enabled));
			Assert.All(overlays.Except(inside), o => Assert.False(o.gameObject.activeSelf));
			Assert.Equal(new[] { "thick" }, overlays.Where(o => o.transform.position.x < 2.5f && o.transform.position.y == 0f).Select(o => o.sprite.name));
			Assert.Same(bubble, radius.GetComponentsInChildren<BombRadii>()[2].overLappedBubble);

			gc._shootArrow.useBombRadius = false;
			EngineLoop.Frame();
			Assert.All(overlays, o => Assert.False(o.enabled));
		}

		[Theory]
		[InlineData(2, 4)]
		[InlineData(BubbleIds.IRON, BubbleIds.IRON)]
		public void PaintDrop_FliesToItsBubbleAndRepaintsIt_UnlessTheBubbleHasNoColour(int id, int painted)
		{
			PlaceLevel(3);
			var target = Place<Bubble>();
			target.ID = target.originalId = id;
			target.transform.position = new Vector3(2f, 3f);
			var drop = Inactive<PaintPowerupDrop>("Drop");
			Child<SpriteRenderer>(drop, "Drop");
			Obj(drop, "Splash", false);
			Set(drop, "audioSource", drop.gameObject.AddComponent<WelrinorAudioSource>());
			Set(drop, "speed", 300f);
			Set(drop, "curveFactor", 0.2f);
			foreach (var f in new[] { "dropMat", "splashMat", "splashDropMat" })
				Set(drop, f, Resources.Load<Material>(f));
			foreach (var f in new[] { "dropSprites", "splashSprites", "slpashDropSprites" })
				Set(drop, f, Enumerable.Range(0, 5).Select(i => new Texture2D(4, 4)).ToArray());
			drop.gameObject.SetActive(true);

			drop.target = target;
			drop.ColorID = 4;
			drop.isAlive = true;
			EngineLoop.RunFor(4f);

			Assert.Equal(painted, target.ID);
			Assert.True(drop == null);
		}

		[Fact]
		public void DragonBall_DrawsIntervalsOfTwoOrThree_AndEveryBallType()
		{
			var dragonBall = Place<DragonBallController>();
			var intervals = Enumerable.Range(0, 200).Select(i => DragonBallController.Instance.SelectInterval()).Distinct().OrderBy(i => i);
			var types = Enumerable.Range(0, 200).Select(i => dragonBall.GetBallType()).Distinct().OrderBy(t => t);
			Assert.Equal(new[] { 2, 3 }, intervals);
			Assert.Equal(Enum.GetValues(typeof(BallType)).Cast<BallType>(), types);
		}

		[Fact]
		public void F7_LeavingALevel_QuitConfirmedGoesHome()
		{
			PlaceLevel(3);
			PlaceDialogs();
			var loading = PlaceLoading(out _, out var clip);
			LevelSelectController.UsingLevelUp = true;
			var home = Child<Button>(scene.PauseMenu.transform, "Home");
			home.onClick.AddListener(scene.QuitAndGoHome);
			EngineLoop.Frame();

			home.onClick.Invoke();
			EngineLoop.RunFor(0.5f);
			Tap(Yes());
			EngineLoop.RunFor(0.5f);
			Assert.False(loading.IsSnowFlakeHidden());
			Assert.False(LevelSelectController.UsingLevelUp);

			clip.AnimationEvent(0);   // the end of the "Trans-Begins" clip
			EngineLoop.RunFor(0.5f);
			Assert.Equal((int)WelrinorSceneEnum.HomeScene, SceneManager.GetActiveScene().buildIndex);
			Assert.True(scene == null);
		}

		[Fact]
		public void F7_Restart_SpendsALifeAndReloadsTheLevel_ButNotWithInfiniteLives()
		{
			PlaceLevel(3);
			PlaceDialogs();
			PlaceLoading(out _, out _);
			var restart = Child<RestartLevelButton>(scene.PauseMenu.transform, "Restart");
			scene.PauseMenu.SetActive(true);
			LevelSelectController.UsingLevelUp = true;
			EngineLoop.Frame();

			Tap(restart);
			EngineLoop.RunFor(0.5f);
			Tap(Yes());
			EngineLoop.RunFor(0.5f);
			Assert.Equal(ItemManager.CapOfLife - 1, ItemManager.Lifes);
			Assert.False(LevelSelectController.UsingLevelUp);
			Assert.Equal((int)WelrinorSceneEnum.GameScene, SceneManager.GetActiveScene().buildIndex);
			Assert.True(scene == null);

			PlaceLevel(3);
			restart = Child<RestartLevelButton>(scene.PauseMenu.transform, "Restart");
			scene.PauseMenu.SetActive(true);
			WelrinorSingleton<ItemManager>.Instance.SetInfinite(60f);
			int lives = ItemManager.Lifes;
			EngineLoop.Frame();
			Tap(restart);
			EngineLoop.RunFor(0.5f);
			Assert.Null(UnityEngine.Object.FindObjectOfType<WelrinorExitDialogUI>());
			Assert.Equal(lives, ItemManager.Lifes);
			Assert.True(scene == null);
		}

		[Fact]
		public void F7_Win_WhenEveryBirdIsRescued_SavesTheScoreUnlocksTheNextLevelReportsAndQueuesItsPlayDialog()
		{
			PlaceLevel(150);
			PlaceDialogs();
			PlaceLoading(out _, out _);
			EngineLoop.Frame();
			gc.currentScore = 2500;
			reporter.BirdLanded();
			EngineLoop.Frame();
			Assert.False(scene.WinMenu.activeSelf);

			reporter.BirdLanded();
			EngineLoop.Frame();
			Assert.True(scene.WinMenu.activeSelf);
			Assert.Equal(2, LevelPlayerPrefs.GetStar(150));
			Assert.Equal(151, LevelPlayerPrefs.GetMaxUnlockedLevel());
			Assert.Equal(151, LevelSelectController.NewUnlockedLevel);
			Assert.Contains(SA.Analytics.Google.Manager.Instance.SentHits, h => h.Contains("ea=Win") && h.Contains("150"));

			scene.NextLevel();
			Assert.Equal(151, LevelSelectController.QueuedLevel);
			Assert.True(LevelSelectController.needShowPlayDialog);
		}

		[Fact]
		public void F7_Win_SendsTheFirstLevelsGoalOncePerInstall()
		{
			WinLevel(1);
			Assert.Single(SA.Analytics.Google.Manager.Instance.SentHits, h => h.Contains("ec=Goal") && h.Contains("el=COMPLETE_LEVEL_0001"));
			Restart();
			WinLevel(1);
			Assert.True(scene.WinMenu.activeSelf);
			Assert.DoesNotContain(SA.Analytics.Google.Manager.Instance.SentHits, h => h.Contains("ec=Goal"));
		}

		[Fact]
		public void F7_Win_OfAGoalLevelInTheCloudConfigUploadsTheScoresAtOnce()
		{
			var folder = Directory.CreateTempSubdirectory().FullName;
			var server = StartServer(folder);
			Environment.SetEnvironmentVariable("STUB_USER", "fb1:Ann");
			WelrinorSingleton<WelrinorEventManager>.Instance.Initialize();
			WelrinorSingleton<WelrinorIdentifiers>.Instance.Initialize();
			WelrinorSingleton<FacebookManager>.Instance.Initialize();
			WelrinorSingleton<Welrinor.Dalmelix.Dalmelix>.Instance.Initialize("pool", false);
			WelrinorSingleton<Welrinor.Dalmelix.API.DalmelixAPI>.Instance.Initialize();
			string game = Welrinor.Dalmelix.API.DalmelixAPI.Instance.DalmelixGameId;
			Directory.CreateDirectory(Path.Combine(folder, game));
			File.WriteAllText(Path.Combine(folder, game, "Config.json"), "{\"dalmelixGoals\":[{\"GameId\":\"" + game + "\",\"LevelGoals\":[5]}]}");
			FacebookManager.Instance.Login();
			EngineLoop.RunFor(30);  // signed in, the config fetched and the saver's first upload done
			Func<int> saves = () => server.Requests.Count(r => r.Path.EndsWith("SaveScore/invocations"));
			int before = saves();

			WinLevel(6);
			EngineLoop.RunFor(5);
			Assert.Equal(before, saves());
			WinLevel(5);
			EngineLoop.RunFor(5);
			Assert.Equal(before + 1, saves());
			Assert.Contains("\"LevelId\":5", server.Requests.Last(r => r.Path.EndsWith("SaveScore/invocations")).Body.Replace(" ", ""));
		}

		[Fact]
		public void F7_Win_OfLevel18UnlocksTheFirstWorldAchievementForASignedInPlayer()
		{
			Environment.SetEnvironmentVariable("STUB_USER", "gp1:Ann");
			LoginManager.Instance.Initialize();
			EngineLoop.RunFor(1);
			WinLevel(18);
			Assert.Equal(100, UM_GameServiceManager.Instance.GetAchievementProgress(GameServiceManager.AchievementIds.CURSEDBEACH));
			Assert.Equal(0, UM_GameServiceManager.Instance.GetAchievementProgress(GameServiceManager.AchievementIds.TRIBALTOWN));
		}

		[Fact]
		public void F7_Next_OpensTheNextLevelsPlayDialogOnTheMapAfterThePopups_PlayStartsIt()
		{
			WinLevel(1);
			WelrinorMapAchievementManager.Instance.Initialize();
			WelrinorSingleton<TextStrings>.Instance.Initialize("EN");
			PlaceDialogs();
			PlaceLoading(out _, out var clip);
			var sprites = WelrinorSingletonSafe<SpriteLoader>.Instance;
			sprites.effects.gateWall = Obj(sprites, "GateWall");
			EngineLoop.RegisterScene((int)WelrinorSceneEnum.HomeScene, "Map", () =>
			{
				Build<GiftUI>("GiftUI", g => Set(g, "layover", new GameObject("Layover")));
				Place<ShowAdPopup>();
				Place<MapWorldManager>();
				Place<LevelSelectController>();
			});
			EngineLoop.RegisterScene(9, "MapWorld001", MapWorldScene);
			int lives = ItemManager.Lifes;
			EngineLoop.Frame();

			scene.NextLevel();
			clip.AnimationEvent(0);
			Assert.True(EngineLoop.RunUntil(() => MapWorldManager.HasInstance && MapWorldManager.Instance.worlds.Count == 1, 3));
			EngineLoop.RunFor(1);
			Assert.Null(UnityEngine.Object.FindObjectOfType<WelrinorDialogUI>());  // the snow still covers the map
			clip.AnimationEvent(1);
			Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<WelrinorDialogUI>() != null, 3));
			var dialog = UnityEngine.Object.FindObjectOfType<WelrinorDialogUI>();
			Assert.Equal("Level 2", dialog.titleText.Get());
			EngineLoop.RunFor(1);
			Assert.Single(UnityEngine.Object.FindObjectsOfType<WelrinorDialogUI>());

			Tap(dialog.GetComponentInChildren<WelrinorDialogButton>());
			clip.AnimationEvent(0);
			Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().buildIndex == (int)WelrinorSceneEnum.GameScene, 3));
			Assert.Equal(2, GlobalData.GetCurrentLevel());
			Assert.Equal(lives - 1, ItemManager.Lifes);
		}
	}
}
