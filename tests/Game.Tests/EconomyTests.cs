// Jobs B1-B5: coins, gems, lives, boosts and the level-up offer, through the game's own managers and the
// objects the scenes hold, then the rules they rest on (refill timing, infinite lives, bulk discounts, short
// of gems, pre-level boosts charged once, level-up thresholds).
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>
	/// Each test starts the managers it needs, builds the scene objects by hand, drives frames
	/// through EngineLoop and often uses Restart to check what the saved state keeps.
	/// </summary>
	public class EconomyTests : GameTest
	{
		// What the first scene holds and what the Loader starts, in its order.
		static void Managers()
		{
			WelrinorSingleton<WelrinorUpdateManager>.Instance.Initialize();
			WelrinorSingleton<LocalAnalytics>.Instance.Initialize();
			WelrinorSingleton<WelrinorSetting>.Instance.Initialize();
			WelrinorSingleton<WelrinorTween>.Instance.Initialize();
			WelrinorSingleton<TextStrings>.Instance.Initialize("EN");
			WelrinorSingleton<WelrinorEventManager>.Instance.Initialize();
			// The level data is loaded before ItemManager and the managers after it are started.
			GlobalData.LoadLevelData();
			WelrinorSingleton<ItemManager>.Instance.Initialize();
			WelrinorSingleton<UnlockManager>.Instance.Initialize();
			WelrinorSingleton<BoostManager>.Instance.Initialize();
			WelrinorSingleton<SaleManager>.Instance.Initialize();
			WelrinorSingleton<WelrinorQuestManager>.Instance.Initialize();
			WelrinorSingleton<LevelUpMonitor>.Instance.Initialize();
			PlaceSound();
			PlaceToast();
			Build<SpriteLoader>("SpriteLoader", s => s.itemSprites.levelUp = new Sprite[3]);
		}

		/// <summary>
		/// This fails with a null reference if the object has no Text component.
		/// </summary>
		static string TextOf(Component c) { return c.GetComponent<Text>().text; }

		// The level scene: the reporter, the character manager and the controller with a loaded bubble.
		static GameplayController Level(int level)
		{
			// The current level is set before the scene objects are built.
			GlobalData.SetCurrentLevel(level);
			Place<GameplayAnimReporter>();
			Build<LevelCharacterManager>("Characters", m => Child<BabyBirdController>(m, "Bird").gameObject.SetActive(false));
			// The loaded bubble is assigned before the first frame, so later checks can read its
			// ID.
			var controller = Build<GameplayController>("Gameplay", g => g._loadedBubble = Child<Bubble>(g, "Loaded"));
			// One frame runs so the new components can start up.
			EngineLoop.Frame();
			return controller;
		}

		static void EndLevel()
		{
			foreach (var type in new[] { typeof(GameplayController), typeof(GameplayAnimReporter), typeof(LevelCharacterManager) })
				Object.Destroy(((Component)Object.FindObjectOfType(type)).gameObject);
			// Unity carries out Destroy only at the end of the frame, so a frame runs here;
			// without it, the next Level call could find the old objects.
			EngineLoop.Frame();
		}

		static LifeTimer LifeTimer()
		{
			return Build<LifeTimer>("LifeTimer", t =>
			{
				t.lifeCountText = Label(t, "Count");
				t.lifeTimerText = Label<UnicodeManualText>(t, "Time");
			});
		}

		static WelrinorText LifeCounter()
		{
			var label = Label(null, "Lives");
			label.gameObject.SetActive(false);
			// The component is added while the object is inactive, so showTotal is already set
			// when the object is activated and the component starts running.
			label.gameObject.AddComponent<LifeCounter>().showTotal = true;
			label.gameObject.SetActive(true);
			return label;
		}

		// The boost dialog with its buy rows for 1, 5 and 10 boosts.
		static BoostDialogUI BoostDialog()
		{
			return Build<BoostDialogUI>("BoostDialog", d =>
			{
				d.content = Tweener<PlaneTweener>(Child<Transform>(d, "Content"));
				d.coins = Child<TweenMe>(d, "Coins");
				d.titleText = Label(d, "Title");
				d.descriptionText = Label(d, "Description");
				d.icon = Child<Image>(d, "Icon");
				d.imgPrefab = Child<Image>(d, "Flying").gameObject;
				d.boostPower_DoubleScore = new GameObject("DoubleScoreEffect");
				// The three rows buy 1, 5 and 10 boosts; B4 checks their prices.
				foreach (var count in new[] { 1, 5, 10 })
				{
					var row = Child<BuyBoostItemUI>(d.content, "Buy" + count);
					row.count = count;
					row.icon = Child<Image>(row, "Icon");
					row.counterText = Child<TextMeshProUGUI>(row, "Count");
					row.costText = Child<TextMeshProUGUI>(row, "Cost");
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
				Child<Image>(b, "Lock");
				b.myBoost = boost;
				b.counterObj = new GameObject("CounterBg");
				b.selectedObj = new GameObject("Selected");
				b.counterText = Label(b, "Count");
			});
		}

		[Fact]
		public void B1_Coins_FlyToTheCounter_AreAddedAndKeptAcrossRuns()
		{
			var counter = Label(null, "CoinCounter");
			counter.gameObject.AddComponent<UpdateCoinsUI>();
			// The counter starts at 10 coins.
			Assert.Equal("10", TextOf(counter));

			var prefab = Prefab("CoinsUI");
			Label(prefab.transform, "Value");
			prefab.AddComponent<CanvasGroup>();
			var coinsUI = prefab.AddComponent<CoinsUI>();
			var canvas = Build<GlobalCoinsUI>("CoinCanvas", c =>
			{
				c.coinsUIPrefab = coinsUI;
				c.defaultPosition = Child<RectTransform>(c, "Spawn");
				c.finalPosition = counter.transform;
				c.finalBackupPosition = Child<RectTransform>(c, "Backup");
				c.finalBackupPosition.gameObject.SetActive(false);
			});

			canvas.AddCoinsDefault(25);
			EngineLoop.RunFor(0.3f);
			var flying = Object.FindObjectsOfType<CoinsUI>().Single();
			// The flying coins object shows the added amount.
			Assert.Equal("25", flying.GetComponentInChildren<Text>().text);
			EngineLoop.RunFor(3f);
			// Once the flight ends, the counter shows 10 + 25 = 35, and the flying object has been
			// destroyed, so Unity's == null is true.
			Assert.Equal("35", TextOf(counter));
			Assert.True(flying == null);

			Restart();
			// The 35 coins survive a restart.
			Assert.Equal(35, CoinManager.Instance.GetCoins());
		}

		[Fact]
		public void B1_Coins_RefusedWhenShort_ASecondManagerInAScene_LeavesTheFirst()
		{
			var first = CoinManager.Instance;
			Place<CoinManager>();
			EngineLoop.Frame();
			// Placing a second manager leaves the first one as Instance.
			Assert.Same(first, CoinManager.Instance);
			// Subtracting 11 from 10 coins is refused and changes nothing. Subtracting exactly 10
			// is allowed and leaves 0.
			Assert.False(first.Subtract(11));
			Assert.True(first.Subtract(10));
			Assert.Equal(0, first.GetCoins());
		}

		[Fact]
		public void B2_Gems_AddedAndSpent_CounterFollows_RefusedWhenShort_KeptAcrossRuns()
		{
			Managers();
			var counter = Label<GemCounter>(null, "GemCounter");
			ItemManager.Instance.AddGems(120, ReasonLabel.Purchased);
			EngineLoop.RunFor(2f);
			Assert.Equal("120", TextOf(counter));

			// Spending 150 of 120 gems is refused. Spending 100 goes through and leaves 20, and it
			// sends exactly one Spend hit labelled LifeBuy.
			Assert.False(ItemManager.Instance.TrySpendGems(150, ReasonLabel.BoostBuy));
			Assert.True(ItemManager.Instance.TrySpendGems(100, ReasonLabel.LifeBuy));
			Assert.Single(SA.Analytics.Google.Manager.Instance.SentHits, h => h.Contains("ea=Spend") && h.Contains("el=LifeBuy"));
			EngineLoop.RunFor(1f);
			Assert.Equal("20", TextOf(counter));

			Restart();
			Managers();
			// The 20 gems survive a restart.
			Assert.Equal(20, ItemManager.Gems);
		}

		[Fact]
		public void B3_Lives_SpentToPlay_RefilledByTheTimer_ShownOnTheCounters()
		{
			Managers();
			var timer = LifeTimer();
			var counter = LifeCounter();
			EngineLoop.RunFor(1f);
			// With all lives the counter shows 5/5 and the timer shows Full.
			Assert.Equal("5/5", TextOf(counter));
			Assert.Equal("Full", TextOf(timer.lifeTimerText));

			ItemManager.Instance.SpendLife(1);
			ItemManager.Instance.SpendLife(1);
			EngineLoop.RunFor(1f);
			Assert.Equal("3/5", TextOf(counter));
			// After two spends the counter shows 3/5 and the timer 15:59. A life takes 960 s,
			// which is 16 minutes, and one second has passed.
			Assert.Equal("15:59", TextOf(timer.lifeTimerText));

			// Moving the clock 961 s ahead passes one refill, so 3 lives become 4.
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
			// Three missing lives give 3 × 960 = 2880 s.
			Assert.InRange(ItemManager.Instance.GetTimeToFullLife().TotalSeconds, 2875, 2880);

			UnbiasedTime.Instance.timeOffset = 600;
			ItemManager.Instance.SpendLife(1);
			// One timer keeps running. At 600 s, spending a fourth life gives 2880 − 600 + 960 =
			// 3240 s.
			Assert.InRange(ItemManager.Instance.GetTimeToFullLife().TotalSeconds, 3235, 3240);

			// The offset passes the first timer's end at 960 s and then a further 960 s, so two
			// lives return together: 1 + 2 = 3. About two periods, or 1920 s, remain.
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
			// SetInfinite is given 60, and the timer then reads 59:59.
			ItemManager.Instance.SetInfinite(60);
			ItemManager.Instance.SpendLife(1);
			EngineLoop.RunFor(1f);
			Assert.Equal(5, ItemManager.Lifes);
			Assert.Equal("∞", TextOf(timer.lifeCountText));
			Assert.Equal("59:59", TextOf(timer.lifeTimerText));
			// While lives are infinite, Lifes reads 5 even though lives were spent before and
			// during it. The count label shows ∞ and the total counter shows nothing.
			Assert.Equal("", TextOf(counter));

			ItemManager.Instance.SetInfinite(200 * 60);
			// Asking for 200 × 60 gives at most 100 hours.
			Assert.InRange(ItemManager.Instance.GetInfiniteTimeRemaining().TotalHours, 99.99, 100);

			Restart();
			Managers();
			Assert.True(ItemManager.Instance.HasInfiniteLife);
			UnbiasedTime.Instance.timeOffset = 101 * 3600;
			ItemManager.Instance.SpendLife(1);
			// After 101 hours the infinite lives have run out, so spending a life counts again: 5
			// becomes 4.
			Assert.Equal(4, ItemManager.Lifes);
		}

		[Fact]
		public void B3_Lives_BoughtWithGemsInTheLifeShop_ShopWhenShort_CapIncreased()
		{
			Managers();
			var shop = Popups(out var lifeShop);
			ItemManager.Instance.IncrementCapOfLife(1);
			// The cap is raised by one, from 5 to 6.
			Assert.Equal("6", TextOf(Label<MaxLifeCounter>(null, "MaxLives")));
			EngineLoop.Frame();

			PopupCanvas.Instance.Show(PopupCanvas.PopupType.LIFE_SHOP);
			EngineLoop.RunFor(1f);
			Assert.Equal("5/6", TextOf(lifeShop.lifeCount));
			// The shop shows 5 of the 6 lives and a price of 40 gems.
			Assert.Equal("40", TextOf(lifeShop.costText));
			Tap(lifeShop.buyButton.transform);
			// With no gems, buying opens the shop with the source Shop.Life.
			Assert.Equal("Shop.Life", shop.ShopSource);

			ItemManager.Instance.AddGems(50, ReasonLabel.Purchased);
			Tap(lifeShop.buyButton.transform);
			EngineLoop.RunFor(2f);
			// Starting from 50 gems, 40 are spent, leaving 10. The sixth life is added and the
			// life shop closes.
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
			// Tapping an owned boost before the level marks it as selected.
			Assert.True(button.selectedObj.activeSelf);

			var level = Level(61);
			EngineLoop.RunFor(3f);
			Assert.True(level.HasDoubleScore());
			Assert.True(level.IsGameTouchActive);
			Assert.Equal(1, BoostManager.Instance.GetBoostCount(BoostType.DoubleScore));

			EndLevel();
			// The same level is played again, and then a restart checks that the boost count has
			// not been charged a second time.
			Level(61);
			EngineLoop.RunFor(3f);
			Restart();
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
				v.myTweener = Child<RectTransform>(v, "Panel").gameObject.AddComponent<TweenSize>();
				v.closeButton = new GameObject("Close");
				v.icon = Child<Image>(v, "Icon");
			});
			Tap(more);
			Assert.False(level.IsGameTouchActive);
			// The first tap opens the panel and blocks touch. The second tap closes it and gives
			// touch back.
			Tap(more);
			EngineLoop.Frame();
			Assert.True(level.IsGameTouchActive);
			Assert.False(more.closeButton.activeSelf);

			var bomb = BoostButtonFor(BoostType.Bomb);
			Tap(bomb);
			EngineLoop.RunFor(1f);
			Assert.Equal(BubbleIds.BOMB, level._loadedBubble.ID);
			// The owned bomb is used: it becomes the loaded bubble and the count drops to 0.
			Assert.Equal(0, BoostManager.Instance.GetBoostCount(BoostType.Bomb));

			// The bubble ID is reset, so the next load can be told apart from this one.
			level._loadedBubble.ID = 1;
			// With no bomb owned, tapping opens the buy dialog instead.
			Tap(bomb);
			EngineLoop.RunFor(1f);
			var rows = dialog.GetComponentsInChildren<BuyBoostItemUI>(true);
			// The prices are 35 for one bomb, 165 for five (33 each) and 315 for ten (31.5 each).
			Assert.Equal(new[] { "35", "165", "315" }, rows.Select(r => r.costText.text));
			Tap(rows[1]);
			// Without enough gems, the tap sends the player to the shop with the source
			// Shop.Boost.Bomb.
			Assert.Equal("Shop.Boost.Bomb", shop.ShopSource);

			ItemManager.Instance.AddGems(200, ReasonLabel.Purchased);
			Tap(rows[1]);
			EngineLoop.RunFor(1f);
			Assert.Equal(35, ItemManager.Gems);
			Assert.Equal(4, BoostManager.Instance.GetBoostCount(BoostType.Bomb));
			// Of 200 gems, 165 are spent, leaving 35. Five bombs are bought and one is loaded,
			// which leaves 4.
			Assert.Equal(BubbleIds.BOMB, level._loadedBubble.ID);
		}

		[Fact]
		public void B5_LevelUp_OfferedAfterRepeatedPlays_ThePackHoldsTheBallsAndLoadsBoosts()
		{
			Managers();
			LevelPlayerPrefs.SetUnlock(61);
			WelrinorSingleton<BillingManager>.Instance.Initialize();
			PlaceLoading(out _, out _);
			PlaceDialogs();

			Level(61);
			EndLevel();
			// Level 61 is started twice before the offer is built.
			var level = Level(61);
			var offer = Build<LevelUpBoostVisibility>("LevelUp", v =>
			{
				v.content = Child<TweenMe>(v, "Content");
				var icon = Child<Image>(v, "Icon");
				icon.gameObject.AddComponent<LevelUpButton>();
				Set(v, "levelUpIconImage", icon);
				Set(v, "levelUpButtonBase", v.gameObject.AddComponent<Image>());
				Set(v, "levelupUnlocked", v.gameObject.AddComponent<Animator>());
				Set(v, "particlesLevelup", new GameObject("Particles"));
				Set(v, "audioSource", Child<WelrinorAudioSource>(v, "Audio"));
			});
			EngineLoop.RunFor(1.5f);
			Assert.False(offer.content.gameObject.activeSelf);
			// The offer appears only after the shots left are set to 12.
			level.remainBubbleShoot = 12;
			EngineLoop.RunFor(1f);
			Assert.True(offer.content.gameObject.activeSelf);

			Tap(offer.GetComponentInChildren<LevelUpButton>());
			var dialog = Object.FindObjectsOfType<WelrinorBuyDialogUI>().Single();
			Assert.Equal("$0.99", dialog.buyButton.myText.text);
			Assert.False(level.IsGameTouchActive);
			// TestPaid makes the purchase succeed.
			UM_InAppPurchaseManager.TestPaid = true;
			Tap(dialog.buyButton);
			EngineLoop.RunFor(2f);
			Assert.True(LevelSelectController.UsingLevelUp);
			Assert.True(level.IsGameTouchActive);
			level.remainBubbleShoot = 3;
			EngineLoop.Frame();
			// After the purchase, the shots set to 3 go back to 12 on the next frame, and the
			// loaded bubble becomes magic or bomb.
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
				// Level 30 offers from its third start, level 31 from its second and level 101
				// from its first.
				Assert.Equal(new[] { play >= 3, play >= 2, true }, levels.Select(LevelUpMonitor.Instance.CheckLevelUpPopup));
			}
			Restart();
			Managers();
			// Together with the three kept starts, this makes eight starts of level 30. The level
			// then opens with 10 extra balls.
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
				s.price = Child<TextMeshProUGUI>(s, "Price");
				s.preSaleCount = Child<TextMeshProUGUI>(Child<RectTransform>(s, "PreSale"), "Count");
				s.icon = Child<Image>(s, "Icon");
				s.hangerDiscount = Child<SaleItem>(s, "Hanger");
			});
			Assert.Equal("LevelUp1", item.productId);
			// The discount hanger starts hidden.
			Assert.False(item.hangerDiscount.gameObject.activeSelf);
			WelrinorSingleton<BillingManager>.Instance.Initialize();
			EngineLoop.RunFor(0.5f);
			// The price appears only once billing is started.
			Assert.Equal("$0.99", item.price.text);
		}
	}
}
