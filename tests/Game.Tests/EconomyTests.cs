// Jobs B1-B5: coins, gems, lives, boosts and the level-up offer, through the game's own managers and the
// objects the scenes hold, then the rules they rest on (refill timing, infinite lives, bulk discounts, short
// of gems, pre-level boosts charged once, level-up thresholds).
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class EconomyTests : GameTest
	{
		public EconomyTests() { ResetStatics(); }

		public override void Dispose()
		{
			UnbiasedTime.Instance.timeOffset = 0;
			GlobalData.SetCurrentLevel(1);
			LevelSelectController.UsingLevelUp = false;
			base.Dispose();
		}

		// CoinManager keeps its own singleton statics, beside the Welrinor singletons the base resets.
		static void ResetStatics()
		{
			typeof(GameTest).GetMethod("ResetSingletons", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
			typeof(CoinManager).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			typeof(CoinManager).GetField("applicationIsQuitting", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		}

		// Quits (the managers and PlayerPrefs save) and starts a new run on the same data folder.
		static void NewRun()
		{
			Application.Quit();
			EngineLoop.Frame();
			EngineLoop.Reset(Application.persistentDataPath);
			ResetStatics();
		}

		// What the first scene holds and what the Loader starts, in its order.
		static void Managers()
		{
			WelrinorSingleton<WelrinorUpdateManager>.Instance.Initialize();
			WelrinorSingleton<LocalAnalytics>.Instance.Initialize();
			WelrinorSingleton<WelrinorSetting>.Instance.Initialize();
			WelrinorSingleton<WelrinorTween>.Instance.Initialize();
			WelrinorSingleton<TextStrings>.Instance.Initialize("EN");
			WelrinorSingleton<WelrinorEventManager>.Instance.Initialize();
			GlobalData.LoadLevelData();
			WelrinorSingleton<ItemManager>.Instance.Initialize();
			WelrinorSingleton<UnlockManager>.Instance.Initialize();
			WelrinorSingleton<BoostManager>.Instance.Initialize();
			WelrinorSingleton<SaleManager>.Instance.Initialize();
			WelrinorSingleton<WelrinorQuestManager>.Instance.Initialize();
			WelrinorSingleton<LevelUpMonitor>.Instance.Initialize();
			Build<BaseManager>("BaseManager", m => m.mySource = Add<WelrinorAudioSource>(m, "Source"));
			Build<WelrinorToast>("Toast", t => { t.canvasGroup = Add<CanvasGroup>(t, "Group"); t.textUI = Add<Text>(t, "Text"); });
			Build<SpriteLoader>("SpriteLoader", s => s.itemSprites.levelUp = new Sprite[3]);
		}

		// A scene object whose serialized fields are set before it wakes, as a loaded scene has them.
		static T Build<T>(string name, Action<T> fields) where T : Component
		{
			var go = new GameObject(name);
			go.SetActive(false);
			var c = go.AddComponent<T>();
			fields(c);
			go.SetActive(true);
			return c;
		}

		static T Add<T>(Component parent, string name) where T : Component
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			return go.AddComponent<T>();
		}

		// A label: a UI Text with the game's text component on it.
		static T Label<T>(string name, Component parent = null) where T : WelrinorText
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent.transform, false);
			go.AddComponent<Text>();
			return go.AddComponent<T>();
		}

		static string TextOf(Component c) { return c.GetComponent<Text>().text; }

		static void Tap(Component c) { c.GetComponent<Button>().onClick.Invoke(); }

		static void SetField(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
		}

		// The level scene: the reporter, the character manager and the controller with a loaded bubble.
		static GameplayController Level(int level)
		{
			GlobalData.SetCurrentLevel(level);
			Place<GameplayAnimReporter>();
			Build<LevelCharacterManager>("Characters", m => Add<BabyBirdController>(m, "Bird").gameObject.SetActive(false));
			var controller = Build<GameplayController>("Gameplay", g => g._loadedBubble = Add<Bubble>(g, "Loaded"));
			EngineLoop.Frame();
			return controller;
		}

		static void EndLevel()
		{
			foreach (var type in new[] { typeof(GameplayController), typeof(GameplayAnimReporter), typeof(LevelCharacterManager) })
				Object.Destroy(((Component)Object.FindObjectOfType(type)).gameObject);
			EngineLoop.Frame();
		}

		static LifeTimer LifeTimer()
		{
			return Build<LifeTimer>("LifeTimer", t =>
			{
				t.lifeCountText = Label<WelrinorText>("Count", t);
				t.lifeTimerText = Label<UnicodeManualText>("Time", t);
			});
		}

		static WelrinorText LifeCounter()
		{
			var label = Label<WelrinorText>("Lives");
			label.gameObject.SetActive(false);
			label.gameObject.AddComponent<LifeCounter>().showTotal = true;
			label.gameObject.SetActive(true);
			return label;
		}

		// A popup panel: it scales in and out.
		static PlaneTweener Panel(Component parent, string name)
		{
			var panel = Add<PlaneTweener>(parent, name);
			panel.showEffect = TweenMeNonUI.ShowEffect.Scale0to1;
			return panel;
		}

		// The popups: PopupCanvas with its life shop, and the diamond shop it routes to.
		static ShopUI Popups(out BuyLifeUI lifeShop)
		{
			BuyLifeUI life = null;
			Build<PopupCanvas>("Popups", p =>
			{
				(p.settingUI = Add<SettingToggle>(p, "Setting")).gameObject.SetActive(false);
				p.dalmelixLeaderboardPlane = Add<PlaneTweener>(p, "Leaderboard");
				p.buyLifeUI = life = Panel(p, "LifeShop").gameObject.AddComponent<BuyLifeUI>();
				foreach (var f in new[] { "costText", "lifeCount", "timerStatement", "description", "titleText", "timerTxt" })
					SetField(life, f, Label<WelrinorText>(f, life));
				life.heartTimer = new GameObject("Timer");
				life.heartNotification = new GameObject("Notification");
				life.heartPurchase = life.buyButton = Add<Button>(life, "Buy").gameObject;
				life.buyButton.GetComponent<Button>().onClick.AddListener(life.BuyLife);
				life.popupPosition = Add<RectTransform>(life, "Position");
			});
			lifeShop = life;
			return Build<ShopUI>("Shop", s =>
			{
				s.myTweener = Add<PlaneTweener>(s, "Plane");
				s.gemCounter = Add<TweenMe>(s, "Gems");
			});
		}

		// The boost dialog with its buy rows for 1, 5 and 10 boosts.
		static BoostDialogUI BoostDialog()
		{
			return Build<BoostDialogUI>("BoostDialog", d =>
			{
				d.content = Panel(d, "Content");
				d.coins = Add<TweenMe>(d, "Coins");
				d.titleText = Label<WelrinorText>("Title", d);
				d.descriptionText = Label<WelrinorText>("Description", d);
				d.icon = Add<Image>(d, "Icon");
				d.imgPrefab = Add<Image>(d, "Flying").gameObject;
				d.boostPower_DoubleScore = new GameObject("DoubleScoreEffect");
				foreach (var count in new[] { 1, 5, 10 })
				{
					var row = Add<BuyBoostItemUI>(d.content, "Buy" + count);
					row.count = count;
					row.icon = Add<Image>(row, "Icon");
					row.counterText = Add<TextMeshProUGUI>(row, "Count");
					row.costText = Add<TextMeshProUGUI>(row, "Cost");
				}
			});
		}

		// A boost slot: its image, the button with the lock as first child, the count and the selection mark.
		static BoostButton BoostButtonFor(BoostType boost)
		{
			var slot = new GameObject("Slot").AddComponent<Image>();
			return Build<BoostButton>("Boost" + boost, b =>
			{
				b.transform.SetParent(slot.transform, false);
				b.gameObject.AddComponent<Image>();
				Add<Image>(b, "Lock");
				b.myBoost = boost;
				b.counterObj = new GameObject("CounterBg");
				b.selectedObj = new GameObject("Selected");
				b.counterText = Label<WelrinorText>("Count", b);
			});
		}

		[Fact]
		public void B1_Coins_FlyToTheCounter_AreAddedAndKeptAcrossRuns()
		{
			var counter = Label<WelrinorText>("CoinCounter");
			counter.gameObject.AddComponent<UpdateCoinsUI>();
			Assert.Equal("10", TextOf(counter));

			var prefab = new GameObject("CoinsUI");
			Label<WelrinorText>("Value", prefab.transform);
			EngineLoop.RegisterPrefab("CoinsUI", prefab);
			prefab.AddComponent<CanvasGroup>();
			var coinsUI = prefab.AddComponent<CoinsUI>();
			var canvas = Build<GlobalCoinsUI>("CoinCanvas", c =>
			{
				c.coinsUIPrefab = coinsUI;
				c.defaultPosition = Add<RectTransform>(c, "Spawn");
				c.finalPosition = counter.transform;
				c.finalBackupPosition = Add<RectTransform>(c, "Backup");
				c.finalBackupPosition.gameObject.SetActive(false);
			});

			canvas.AddCoinsDefault(25);
			EngineLoop.RunFor(0.3f);
			var flying = Object.FindObjectsOfType<CoinsUI>().Single();
			Assert.Equal("25", flying.GetComponentInChildren<Text>().text);
			EngineLoop.RunFor(3f);
			Assert.Equal("35", TextOf(counter));
			Assert.True(flying == null);

			NewRun();
			Assert.Equal(35, CoinManager.Instance.GetCoins());
		}

		[Fact]
		public void B1_Coins_RefusedWhenShort_ASecondManagerInAScene_LeavesTheFirst()
		{
			var first = CoinManager.Instance;
			Place<CoinManager>();
			EngineLoop.Frame();
			Assert.Same(first, CoinManager.Instance);
			Assert.False(first.Subtract(11));
			Assert.True(first.Subtract(10));
			Assert.Equal(0, first.GetCoins());
		}

		[Fact]
		public void B2_Gems_AddedAndSpent_CounterFollows_RefusedWhenShort_KeptAcrossRuns()
		{
			Managers();
			var counter = Label<GemCounter>("GemCounter");
			ItemManager.Instance.AddGems(120, ReasonLabel.Purchased);
			EngineLoop.RunFor(2f);
			Assert.Equal("120", TextOf(counter));

			Assert.False(ItemManager.Instance.TrySpendGems(150, ReasonLabel.BoostBuy));
			Assert.True(ItemManager.Instance.TrySpendGems(100, ReasonLabel.LifeBuy));
			Assert.Single(SA.Analytics.Google.Manager.Instance.SentHits, h => h.Contains("ea=Spend") && h.Contains("el=LifeBuy"));
			EngineLoop.RunFor(1f);
			Assert.Equal("20", TextOf(counter));

			NewRun();
			Managers();
			Assert.Equal(20, ItemManager.Gems);
		}

		[Fact]
		public void B3_Lives_SpentToPlay_RefilledByTheTimer_ShownOnTheCounters()
		{
			Managers();
			var timer = LifeTimer();
			var counter = LifeCounter();
			EngineLoop.RunFor(1f);
			Assert.Equal("5/5", TextOf(counter));
			Assert.Equal("Full", TextOf(timer.lifeTimerText));

			ItemManager.Instance.SpendLife(1);
			ItemManager.Instance.SpendLife(1);
			EngineLoop.RunFor(1f);
			Assert.Equal("3/5", TextOf(counter));
			Assert.Equal("15:59", TextOf(timer.lifeTimerText));

			UnbiasedTime.Instance.timeOffset = 961;
			EngineLoop.RunFor(1f);
			Assert.Equal("4/5", TextOf(counter));
			Assert.Equal("4", TextOf(timer.lifeCountText));
		}

		[Fact]
		public void B3_Lives_RefillTiming_OneTimerForTheNextLife_ElapsedLivesAddedTogether()
		{
			Managers();
			LifeTimer();
			for (int i = 0; i < 3; i++) ItemManager.Instance.SpendLife(1);
			Assert.InRange(ItemManager.Instance.GetTimeToFullLife().TotalSeconds, 2875, 2880);

			UnbiasedTime.Instance.timeOffset = 600;
			ItemManager.Instance.SpendLife(1);
			Assert.InRange(ItemManager.Instance.GetTimeToFullLife().TotalSeconds, 3235, 3240);

			UnbiasedTime.Instance.timeOffset = 600 + 360 + 960 + 10;
			EngineLoop.RunFor(1f);
			Assert.Equal(3, ItemManager.Lifes);
			Assert.InRange(ItemManager.Instance.GetTimeToFullLife().TotalSeconds, 1915, 1920);
		}

		[Fact]
		public void B3_Lives_Infinite_NothingSpent_CountersShowInfinity_AtMost100Hours_KeptAcrossRuns()
		{
			Managers();
			var timer = LifeTimer();
			var counter = LifeCounter();
			ItemManager.Instance.SpendLife(1);
			ItemManager.Instance.SetInfinite(60);
			ItemManager.Instance.SpendLife(1);
			EngineLoop.RunFor(1f);
			Assert.Equal(5, ItemManager.Lifes);
			Assert.Equal("∞", TextOf(timer.lifeCountText));
			Assert.Equal("59:59", TextOf(timer.lifeTimerText));
			Assert.Equal("", TextOf(counter));

			ItemManager.Instance.SetInfinite(200 * 60);
			Assert.InRange(ItemManager.Instance.GetInfiniteTimeRemaining().TotalHours, 99.99, 100);

			NewRun();
			Managers();
			Assert.True(ItemManager.Instance.HasInfiniteLife);
			UnbiasedTime.Instance.timeOffset = 101 * 3600;
			ItemManager.Instance.SpendLife(1);
			Assert.Equal(4, ItemManager.Lifes);
		}

		[Fact]
		public void B3_Lives_BoughtWithGemsInTheLifeShop_ShopWhenShort_CapIncreased()
		{
			Managers();
			var shop = Popups(out var lifeShop);
			ItemManager.Instance.IncrementCapOfLife(1);
			Assert.Equal("6", TextOf(Label<MaxLifeCounter>("MaxLives")));
			EngineLoop.Frame();

			PopupCanvas.Instance.Show(PopupCanvas.PopupType.LIFE_SHOP);
			EngineLoop.RunFor(1f);
			Assert.Equal("5/6", TextOf(lifeShop.lifeCount));
			Assert.Equal("40", TextOf(lifeShop.costText));
			Tap(lifeShop.buyButton.transform);
			Assert.Equal("Shop.Life", shop.ShopSource);

			ItemManager.Instance.AddGems(50, ReasonLabel.Purchased);
			Tap(lifeShop.buyButton.transform);
			EngineLoop.RunFor(2f);
			Assert.Equal(10, ItemManager.Gems);
			Assert.Equal(6, ItemManager.Lifes);
			Assert.False(lifeShop.gameObject.activeSelf);
		}

		[Fact]
		public void B4_Boosts_PickedBeforeTheLevel_ChargedOnceAndAwardedAtItsStart()
		{
			Managers();
			LevelPlayerPrefs.SetUnlock(61);
			BoostDialog();
			BoostManager.Instance.AddBoost(BoostType.DoubleScore);
			var button = BoostButtonFor(BoostType.DoubleScore);
			Tap(button);
			Assert.True(button.selectedObj.activeSelf);

			var level = Level(61);
			EngineLoop.RunFor(3f);
			Assert.True(level.HasDoubleScore());
			Assert.True(level.IsGameTouchActive);
			Assert.Equal(1, BoostManager.Instance.GetBoostCount(BoostType.DoubleScore));

			EndLevel();
			Level(61);
			EngineLoop.RunFor(3f);
			NewRun();
			Managers();
			Assert.Equal(1, BoostManager.Instance.GetBoostCount(BoostType.DoubleScore));
		}

		[Fact]
		public void B4_Boosts_InLevel_OwnedIsUsed_ShortOfGemsGoesToShop_BulkBuyIsDiscounted()
		{
			Managers();
			LevelPlayerPrefs.SetUnlock(61);
			var dialog = BoostDialog();
			var shop = Popups(out _);
			var level = Level(61);
			EngineLoop.RunFor(1f);
			var more = Build<VerticalBoostButton>("MoreBoosts", v =>
			{
				v.myTweener = Add<RectTransform>(v, "Panel").gameObject.AddComponent<TweenSize>();
				v.closeButton = new GameObject("Close");
				v.icon = Add<Image>(v, "Icon");
			});
			Tap(more);
			Assert.False(level.IsGameTouchActive);
			Tap(more);
			EngineLoop.Frame();
			Assert.True(level.IsGameTouchActive);
			Assert.False(more.closeButton.activeSelf);

			var bomb = BoostButtonFor(BoostType.Bomb);
			Tap(bomb);
			EngineLoop.RunFor(1f);
			Assert.Equal(BubbleIds.BOMB, level._loadedBubble.ID);
			Assert.Equal(0, BoostManager.Instance.GetBoostCount(BoostType.Bomb));

			level._loadedBubble.ID = 1;
			Tap(bomb);
			EngineLoop.RunFor(1f);
			var rows = dialog.GetComponentsInChildren<BuyBoostItemUI>(true);
			Assert.Equal(new[] { "35", "165", "315" }, rows.Select(r => r.costText.text));
			Tap(rows[1]);
			Assert.Equal("Shop.Boost.Bomb", shop.ShopSource);

			ItemManager.Instance.AddGems(200, ReasonLabel.Purchased);
			Tap(rows[1]);
			EngineLoop.RunFor(1f);
			Assert.Equal(35, ItemManager.Gems);
			Assert.Equal(4, BoostManager.Instance.GetBoostCount(BoostType.Bomb));
			Assert.Equal(BubbleIds.BOMB, level._loadedBubble.ID);
		}

		[Fact]
		public void B5_LevelUp_OfferedAfterRepeatedPlays_ThePackHoldsTheBallsAndLoadsBoosts()
		{
			Managers();
			LevelPlayerPrefs.SetUnlock(61);
			WelrinorSingleton<BillingManager>.Instance.Initialize();
			Build<WelrinorLoading>("Loading", l =>
			{
				l.content = new GameObject("Spinner");
				SetField(l, "animEventList", l.gameObject.AddComponent<AnimationEventListener>());
			});
			var prefab = new GameObject("BuyDialog");
			var buy = Add<WelrinorDialogButton>(prefab.transform, "Buy");
			buy.myText = Add<TextMeshProUGUI>(buy, "Text");
			EngineLoop.RegisterPrefab("BuyDialog", prefab);
			prefab.AddComponent<PlaneTweener>();
			var ui = prefab.AddComponent<WelrinorBuyDialogUI>();
			ui.buyButton = buy;
			ui.icon = Add<Image>(prefab.transform, "Icon");
			foreach (var f in new[] { "titleText", "descriptionText", "price", "bonusCoinTxt" })
				SetField(ui, f, Label<WelrinorText>(f, prefab.transform));
			SetField(ui, "ribbon", new GameObject("Ribbon"));
			Place<WelrinorDialog>().dialogBuyUIPrefab = ui;

			Level(61);
			EndLevel();
			var level = Level(61);
			var offer = Build<LevelUpBoostVisibility>("LevelUp", v =>
			{
				v.content = Add<TweenMe>(v, "Content");
				var icon = Add<Image>(v, "Icon");
				icon.gameObject.AddComponent<LevelUpButton>();
				SetField(v, "levelUpIconImage", icon);
				SetField(v, "levelUpButtonBase", v.gameObject.AddComponent<Image>());
				SetField(v, "levelupUnlocked", v.gameObject.AddComponent<Animator>());
				SetField(v, "particlesLevelup", new GameObject("Particles"));
				SetField(v, "audioSource", Add<WelrinorAudioSource>(v, "Audio"));
			});
			EngineLoop.RunFor(1.5f);
			Assert.False(offer.content.gameObject.activeSelf);
			level.remainBubbleShoot = 12;
			EngineLoop.RunFor(1f);
			Assert.True(offer.content.gameObject.activeSelf);

			Tap(offer.GetComponentInChildren<LevelUpButton>());
			var dialog = Object.FindObjectsOfType<WelrinorBuyDialogUI>().Single();
			Assert.Equal("$0.99", dialog.buyButton.myText.text);
			Assert.False(level.IsGameTouchActive);
			UM_InAppPurchaseManager.TestPaid = true;
			Tap(dialog.buyButton);
			EngineLoop.RunFor(2f);
			Assert.True(LevelSelectController.UsingLevelUp);
			Assert.True(level.IsGameTouchActive);
			level.remainBubbleShoot = 3;
			EngineLoop.Frame();
			Assert.Equal(12, level.remainBubbleShoot);
			Assert.Contains(level._loadedBubble.ID, new[] { BubbleIds.MAGIC, BubbleIds.BOMB });
		}

		[Fact]
		public void B5_LevelUp_PlaysNeededByLevelBand_CountsKept_ExtraBallsForStuckPlayers()
		{
			Managers();
			var levels = new[] { 30, 31, 101 };
			for (int play = 1; play <= 3; play++)
			{
				foreach (var l in levels) LevelUpMonitor.Instance.LevelStarted(l);
				Assert.Equal(new[] { play >= 3, play >= 2, true }, levels.Select(LevelUpMonitor.Instance.CheckLevelUpPopup));
			}
			NewRun();
			Managers();
			for (int play = 3; play < 8; play++) LevelUpMonitor.Instance.LevelStarted(30);
			var level = Level(30);
			Assert.Equal(GlobalData.LevelConfigDataMap[30].Balls + 10, level.remainBubbleShoot);
		}

		[Fact]
		public void B5_LevelUpShop_ShowsThePackPrice_OnceBillingConnects()
		{
			Managers();
			var item = Build<LevelUpShop>("LevelUpShop", s =>
			{
				s.price = Add<TextMeshProUGUI>(s, "Price");
				s.preSaleCount = Add<TextMeshProUGUI>(Add<RectTransform>(s, "PreSale"), "Count");
				s.icon = Add<Image>(s, "Icon");
				s.hangerDiscount = Add<SaleItem>(s, "Hanger");
			});
			Assert.Equal("LevelUp1", item.productId);
			Assert.False(item.hangerDiscount.gameObject.activeSelf);
			WelrinorSingleton<BillingManager>.Instance.Initialize();
			EngineLoop.RunFor(0.5f);
			Assert.Equal("$0.99", item.price.text);
		}
	}
}
