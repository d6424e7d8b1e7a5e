// Jobs D1-D9: gifts, the timed free gift, the lucky wheel, the admin gift, ads, social rewards, the rate
// prompt, map achievement boxes and the daily quest, through the game's own classes and the objects the
// scenes hold (buttons wired as the scenes wire them); then the rules they rest on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using Xunit;
using GiftType = GiftManager.GiftType;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class RewardsTests : GameTest
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

		// What the first scene holds and what the Loader starts, for a player at the given level.
		static void Managers(int level)
		{
			LevelPlayerPrefs.SetMaxUnlockedLevel(level);
			WelrinorUpdateManager.Instance.Initialize();
			LocalAnalytics.Instance.Initialize();
			WelrinorSetting.Instance.Initialize();
			WelrinorTween.Instance.Initialize();
			WelrinorEventManager.Instance.Initialize();
			WelrinorSingleton<TextStrings>.Instance.Initialize("EN");
			ItemManager.Instance.Initialize();
			UnlockManager.Instance.Initialize();
			BoostManager.Instance.Initialize();
			Make<BaseManager>();
			Make<BgMusicManager>();
			Make<WelrinorToast>();
			Place<SpriteLoader>();
			AdvManager.Instance.Initialize();
		}

		// The quit saves; the next run starts on the same data folder.
		static void NewRun(int level)
		{
			Restart();
			Managers(level);
		}

		// The gift overlay: a mover prefab per gift kind (an icon with its effect and sound) and its counter.
		static GiftUI PlaceGiftUI()
		{
			return Make<GiftUI>(ui =>
			{
				foreach (var kind in new[] { "gem", "life", "bomb", "colorful", "arrow", "fireball", "snake" })
					Set(ui, kind + "Mover", Prefab<MoveMe>("Mover" + kind, m =>
					{
						new GameObject("Effect").transform.SetParent(m.transform, false);
						m.gameObject.AddComponent<WelrinorAudioSource>();
					}).gameObject);
				ui.giftTopBar = Make<TopBar>(t => { t.gameObject.AddComponent<Canvas>(); t.gameObject.AddComponent<GraphicRaycaster>(); }, ui);
			});
		}

		static WelrinorDialogUI Dialog() { return Object.FindObjectsOfType<WelrinorDialogUI>().LastOrDefault(); }

		// What the player holds of a gift's kind.
		static int Held(GiftType type)
		{
			if (type == GiftType.GEMS) return ItemManager.Gems;
			if (type == GiftType.LIFE) return ItemManager.Lifes;
			return BoostManager.Instance.GetBoostCount(type == GiftType.COLORFUL ? BoostType.Magic : (BoostType)Enum.Parse(typeof(BoostType), type.ToString(), true));
		}

		[Fact]
		public void D1_Gifts_FlyToTheCountersAndAGiftInFlightIsCreditedOnceAfterARestart()
		{
			Managers(15);
			PlaceGiftUI();
			int bombs = Held(GiftType.BOMB);
			GiftManager.Instance.GiveGifts(new[] { GiftType.GEMS, GiftType.BOMB }.Select(t => new GiftManager.GiftReward(t, 10, ReasonLabel.Unknown)).ToList());
			Assert.Equal(0, ItemManager.Gems); // still flying
			EngineLoop.RunFor(3);
			Assert.Equal(10, ItemManager.Gems);
			Assert.Equal(bombs + 10, Held(GiftType.BOMB));

			GiftManager.Instance.AddGems(7, ReasonLabel.Unknown);
			EngineLoop.RunFor(0.5f);
			NewRun(15); // quit while the gems fly
			Assert.Equal(10, ItemManager.Gems);
			Assert.True(PlaceGiftUI().AwardPendingGifts());
			EngineLoop.RunFor(3);
			Assert.Equal(17, ItemManager.Gems);
			NewRun(15);
			Assert.False(PlaceGiftUI().AwardPendingGifts());
		}

		[Fact]
		public void D1_Rules_WeightedDrawsAndAGiftWhilePausedIsCreditedAtOnce()
		{
			Managers(1); // no boost unlocked and lives full: gems only, the jackpot only when asked for
			Func<bool, List<GiftType>> draw = jackpot => Enumerable.Range(0, 300).Select(_ => GiftManager.Instance.GetRandomGift(jackpot).type).ToList();
			Assert.All(draw(false), t => Assert.Equal(GiftType.GEMS, t));
			Assert.Contains(GiftType.JACKPOT, draw(true));
			ItemManager.Instance.SpendLife(1);
			Assert.InRange(draw(false).Count(t => t == GiftType.LIFE), 50, 130); // 5 tickets in 17
			Managers(350); // every boost unlocked
			Assert.Equal(7, draw(false).Distinct().Count());
			PlaceGiftUI();
			Time.timeScale = 0; // a paused level: no flight, the gift is credited at once
			GiftManager.Instance.AddGems(4, ReasonLabel.Unknown);
			Assert.Equal(4, ItemManager.Gems);
		}

		// The map's gift button with its timer, and the three-box popup it opens.
		static LocalGiftUI PlaceLocalGift(out FreeGiftUI popup)
		{
			FreeGiftUI window = null;
			var button = Make<LocalGiftUI>(g =>
			{
				g.gameObject.AddComponent<Button>().onClick.AddListener(g.ButtonClicked);
				Set(g, "timerText", Make<UnicodeManualText>(null, Make<Transform>(null, g)));
				Set(g, "giftWindowUI", window = Make<FreeGiftUI>(p => { Set(p, "localGiftUI", g); Set(p, "tween", Tweener<PlaneTweener>(p)); }));
			});
			Set(window, "giftBoxes", Enumerable.Range(0, 3).Select(i => Make<GiftBox>(b =>
			{
				Set(b, "freeGiftUI", window);
				Set(b, "button", b.gameObject.AddComponent<Button>());
				Set(b, "animController", b.gameObject.AddComponent<Animator>());
				b.GetComponent<Button>().onClick.AddListener(b.OnCollectReward);
			}, window)).ToList());
			window.gameObject.SetActive(false);
			popup = window;
			return button;
		}

		[Fact]
		public void D2_FreeGift_WhenTheTimerIsUpThePickedBoxIsCreditedAndTheTimerRestarts()
		{
			Managers(9);
			PlayGiftManager.Instance.Initialize();
			var gift = PlaceLocalGift(out var popup);
			for (int i = 0; i < 272; i++) EngineLoop.Frame(1); // 0.6 x 450 s at this level
			Tap(gift);
			EngineLoop.RunFor(1.5f);
			var boxes = popup.GetComponentsInChildren<GiftBox>();
			var picked = gift.Rewards[1];
			int held = Held(picked.type);
			Tap(boxes[1]);
			Assert.False(boxes[0].GetComponent<Button>().interactable);
			typeof(GiftBox).GetMethod("AnimEvent_GiveSelectedReward", All).Invoke(boxes[1], null); // the reveal clip's event
			Assert.Equal(held + picked.quantity, Held(picked.type));
			Assert.True(boxes[2].GetComponent<Animator>().GetBool("reveal_without_flash"));
			Assert.False(PlayGiftManager.Instance.IsAvailable());
			EngineLoop.RunFor(3.5f);
			Assert.False(popup.gameObject.activeSelf);
		}

		[Fact]
		public void D2_Rules_TheCountdownOverRestartsAndTheLockBelowLevel9()
		{
			Managers(9);
			PlaceDialogs();
			PlayGiftManager.Instance.Initialize();
			Tap(PlaceLocalGift(out _)); // not ready: a dialog tells the time left
			Assert.Contains("04:", Dialog().mainText.Get());
			NewRun(9);
			PlayGiftManager.Instance.Initialize();
			Assert.False(PlayGiftManager.Instance.IsAvailable());
			Assert.InRange(PlayGiftManager.Instance.GetRemainingSeconds(), 260, 270); // the 270 s wait goes on
			PlayGiftManager.Instance.MarkReady(); // as on reaching level 9
			EngineLoop.RunFor(2);
			NewRun(9);
			PlayGiftManager.Instance.Initialize(); // ready when the game quit: still ready
			EngineLoop.Frame();
			Assert.True(PlayGiftManager.Instance.IsAvailable());
			NewRun(8);
			var gift = PlaceLocalGift(out _);
			EngineLoop.Frame();
			Assert.False(gift.GetComponent<Button>().enabled);
		}

		// The map's wheel button, and the wheel popup prefab it opens (the buy button wired to BuySpinClicked).
		static SpinWheelButton PlaceWheelButton(GiftUI giftUI)
		{
			Prefab<SpinWheelUI>("SpinWheelUI", w =>
			{
				Set(w, "spinUITween", Tweener<PlaneTweener>(w));
				w.nextFreeSpinText = Make<WelrinorText>(null, Make<Transform>(null, w)); // in its own panel
				w.wheel = Make<LuckyWheel>(l => l.gameObject.AddComponent<WelrinorAudioSource>(), w);
				w.buySpinButton = Make<TweenMe>(b => b.gameObject.AddComponent<Button>().onClick.AddListener(w.BuySpinClicked), w);
			});
			return Make<SpinWheelButton>(b => b.giftUI = giftUI);
		}

		static SpinWheelUI OpenWheel(int level)
		{
			Managers(level);
			Tap(PlaceWheelButton(PlaceGiftUI()));
			EngineLoop.RunFor(0.5f);
			return Find<SpinWheelUI>();
		}

		[Fact]
		public void D3_LuckyWheel_TheDailyFreeSpinStopsOnTheChosenPrizeWhichIsCredited()
		{
			var ui = OpenWheel(15);
			var wheel = ui.wheel;
			Assert.Equal(1, ItemManager.Spins); // the day's free spin
			int target = (int)((float)typeof(LuckyWheel).GetField("targetAngle", All).GetValue(wheel) / 45); // what the wheel was told
			var prize = target == 1 ? GiftType.GEMS : ui.GetPrize(target); // the jackpot pays a bundle with gems
			int held = Held(prize);
			wheel.TapDown(); // the power button is held for a second
			EngineLoop.RunFor(1);
			wheel.TapUp();
			Assert.Equal(0, ItemManager.Spins);
			EngineLoop.RunFor(1.5f); // the speed rises, then falls to stop on the chosen section
			Assert.True(EngineLoop.RunUntil(() => !wheel.isRotating, 20));
			Assert.Equal(target, (int)(((wheel.wheelImage.localRotation.eulerAngles.z + 360) % 360) / 45));
			EngineLoop.RunFor(3);
			Assert.True(Held(prize) > held);
		}

		[Fact]
		public void D3_Rules_TheJackpotPaysTheBundleBoughtSpinsClimbThePriceLadderAndTheLockBelowLevel15()
		{
			Managers(14);
			PlaceWheelButton(PlaceGiftUI());
			Assert.Equal(0, ItemManager.Spins); // locked: no free spin
			var ui = OpenWheel(15);
			// The wheel starts (the spin is spent) and stops on a section, as LuckyWheel reports them.
			Func<string, Delegate> told = name => (Delegate)typeof(LuckyWheel).GetField(name, All).GetValue(ui.wheel);
			Action<GiftType> spinTo = prize => { told("OnSpin").DynamicInvoke(); told("OnResult").DynamicInvoke(ui.GetSection(prize)); };
			spinTo(GiftType.JACKPOT);
			EngineLoop.RunFor(3);
			Assert.True(ItemManager.Gems >= 20);
			Assert.False(Find<GiftUI>().AwardPendingGifts()); // nothing left in flight

			GiftManager.Instance.AddGems(200, ReasonLabel.Unknown);
			EngineLoop.RunFor(3);
			int gems = ItemManager.Gems;
			var prices = new List<string>();
			for (int i = 0; i < 3; i++)
			{
				prices.Add(ui.buySpinPrice.Get());
				Tap(ui.buySpinButton); // bought with gems
				spinTo(GiftType.BOMB);
			}
			Assert.Equal(new[] { "20", "30", "40" }, prices);
			Assert.Equal(gems - 90, ItemManager.Gems);
			UnbiasedTime.Instance.timeOffset = 24 * 3600 + 60; // the next day's free spin starts the ladder again
			EngineLoop.RunFor(1);
			Assert.Equal(1, ItemManager.Spins);
			spinTo(GiftType.BOMB);
			Assert.Equal("20", ui.buySpinPrice.Get());
			Tap(ui.buySpinButton);
			ui.wheel.TapDown();
			EngineLoop.RunFor(1);
			ui.wheel.TapUp();
			UnbiasedTime.Instance.timeOffset = 2 * (24 * 3600 + 60); // the next day's free spin comes while the wheel turns
			EngineLoop.RunFor(1.5f);
			Assert.True(EngineLoop.RunUntil(() => !ui.wheel.isRotating, 20));
			EngineLoop.RunFor(3);
			Assert.Equal(1, ItemManager.Spins);
			Assert.True(ui.wheel.CanSpin); // the wheel is set up for the spin left
		}

		// The remote config carries a gift for this device.
		static AdminGift GiftFor(string id, string message, int daysLeft = 1)
		{
			var gift = new AdminGift { Id = id, Message = message, AwardCoins = 50, ExpiryUtc = DateTime.UtcNow.AddDays(daysLeft), DeviceId = WelrinorIdentifiers.Instance.DeviceId };
			ConfigDownloader.Instance.config.toAward.Add(gift);
			return gift;
		}

		static void StartAdminGifts()
		{
			Managers(20);
			PlaceDialogs();
			WelrinorIdentifiers.Instance.Initialize();
			InMemoryMap.Instance.Initialize();
		}

		[Fact]
		public void D4_AdminGift_AGiftForThisPlayerIsShownAndCreditedOnce()
		{
			StartAdminGifts();
			GiftFor("g1", "Sorry for the trouble");
			AdminGiftChecker.Instance.Initialize();
			Assert.True(AdminGiftChecker.Instance.AwardGiftIfAny()); // as the map's popups ask
			EngineLoop.RunFor(1);
			Assert.Equal("Sorry for the trouble", Dialog().mainText.Get());
			Tap(Dialog().GetComponentsInChildren<WelrinorDialogButton>().Single()); // OK
			Assert.Equal(50, ItemManager.Gems);
			Assert.False(AdminGiftChecker.Instance.AwardGiftIfAny());
			NewRun(20);
			GiftFor("g1", "Sorry for the trouble");
			AdminGiftChecker.Instance.Initialize();
			Assert.False(AdminGiftChecker.Instance.MyGiftAvailable);
		}

		[Fact]
		public void D4_Rules_OnlyAShowableUnexpiredGiftOfThisPlayerCounts()
		{
			StartAdminGifts();
			GiftFor("old", "Late", -1);
			GiftFor("other", "Not yours").DeviceId = "another device";
			AdminGiftChecker.Instance.Initialize();
			Assert.False(AdminGiftChecker.Instance.AwardGiftIfAny());
			GiftFor("empty", "");
			ConfigDownloader.Instance.ConfigDownloaded(ConfigDownloader.Instance.config); // a new config arrives
			Assert.False(AdminGiftChecker.Instance.AwardGiftIfAny()); // nothing to show: the other popups go on
			Assert.Null(Dialog());
		}

		[Fact]
		public void D5_Ads_TheRewardedVideoButtonShowsThePreRollThenTheVideoAndCreditsTheGems()
		{
			Managers(30);
			Prefab<RewardedVideoPreRoll>("RewardedVideoPreRoll", p =>
			{
				Tweener<PlaneTweener>(p);
				Make<Button>(null, p).onClick.AddListener(p.VideoAdButtonClick); // Watch
				Make<Toggle>(null, p).onValueChanged.AddListener(p.DontShowPreRoll);
			});
			var button = Make<RewardedVideoGiftButton>();
			Assert.False(button.gameObject.activeSelf); // no video loaded yet
			EngineLoop.RunFor(1);
			Assert.True(button.gameObject.activeSelf);
			int gems = int.Parse(button.coins.Get());
			Tap(button);
			EngineLoop.RunFor(0.5f);
			Tap(Find<RewardedVideoPreRoll>().GetComponentInChildren<Button>());
			EngineLoop.RunFor(0.2f);
			Assert.Equal(0, Time.timeScale); // the game stops while the video plays
			EngineLoop.RunFor(1.5f);
			Assert.Equal(1, Time.timeScale);
			Assert.Equal(gems, ItemManager.Gems);
			EngineLoop.RunFor(1); // the next video loads
			Tap(button);
			EngineLoop.RunFor(0.5f);
			Assert.True(Find<RewardedVideoPreRoll>().gameObject.activeSelf); // "don't show" was not ticked
		}

		[Fact]
		public void D5_Rules_InterstitialsKeepTheirGapAndPayingPlayersSeeNone()
		{
			Managers(30);
			for (int i = 0; i < 210; i++) EngineLoop.Frame(1); // a new session waits 200 s for its first one
			Assert.True(AdvLocationManager.Instance.ShowAd(AdLocation.LOCAL_GIFT, 0));
			EngineLoop.RunFor(0.5f);
			Assert.True(AdvManager.Instance.isAdShowing);
			EngineLoop.RunFor(2);
			Assert.False(AdvLocationManager.Instance.ShowAd(AdLocation.SPIN_WHEEL, 0)); // within the least gap

			LocalAnalytics.Instance.LocalData.TierValue = 10; // a purchase was made
			var noAds = Make<NoAdsObjectOnly>();
			for (int i = 0; i < 400; i++) EngineLoop.Frame(1); // past the gap
			AdvManager.Instance.ShowInterstitial();
			EngineLoop.RunFor(0.5f);
			Assert.False(AdvManager.Instance.isAdShowing);
			Assert.True(noAds == null);
		}

		// The social rewards panel: a button per action (with its background and icon) and the collect button.
		static SocialRewardsUI PlaceSocialRewards()
		{
			WelrinorSocialRewarder.Instance.Initialize();
			return Make<SocialRewardsUI>(ui =>
			{
				ui.myTweener = Tweener<PlaneTweener>(ui);
				foreach (RewardAction action in Enum.GetValues(typeof(RewardAction)))
					Make<SocialRewardActionButton>(b =>
					{
						b.action = action;
						Set(b, "parentButton", b.gameObject);
						Set(b, "rewardButton", Make<Image>(null, b).gameObject);
						Set(b, "rewardImage", Make<Image>(null, b).gameObject);
					}, ui);
				Make<CollectReward>(c => c.gameObject.AddComponent<TweenMe>(), ui);
			});
		}

		static SocialRewardActionButton ActionButton(RewardAction action)
		{
			return Object.FindObjectsOfType<SocialRewardActionButton>().First(b => b.action == action);
		}

		[Fact]
		public void D6_SocialRewards_AfterATweetTheRewardIsCollectedOnceADay()
		{
			Environment.SetEnvironmentVariable("STUB_USER", "7:Ann");
			Managers(20);
			var rewards = PlaceSocialRewards();
			var open = Make<FreeSocialRewardsButton>(b => b.gameObject.AddComponent<Button>().onClick.AddListener(b.ButtonClicked));
			EngineLoop.Frame();
			Assert.True(open.content.activeSelf); // rewards to earn
			Tap(open);
			EngineLoop.RunFor(1);
			var tweet = ActionButton(RewardAction.TWITTER_POST);
			int gems = int.Parse(tweet.rewardQuantity.Get());
			Tap(tweet);
			EngineLoop.RunFor(1);
			Assert.Single(SPTwitter.Instance.Posts);
			Tap(rewards.GetComponentInChildren<CollectReward>());
			Assert.Equal(gems, ItemManager.Gems);
			Assert.False(rewards.IsRewardPending);
			Assert.False(tweet.GetComponent<Button>().enabled); // again tomorrow
		}

		[Fact]
		public void D6_Rules_AFailedActionPaysNothingAndFacebookRewardsNeedTheRightLoginState()
		{
			Managers(20); // nobody can sign in
			var rewards = PlaceSocialRewards();
			rewards.Show(RewardType.GOLD);
			EngineLoop.RunFor(1);
			Tap(ActionButton(RewardAction.TWITTER_POST));
			EngineLoop.RunFor(1);
			Assert.False(rewards.IsRewardPending);
			Func<RewardAction, bool> on = a => ActionButton(a).GetComponent<Button>().enabled;
			Assert.True(on(RewardAction.TWITTER_POST) && on(RewardAction.FB_LOGIN));
			Assert.False(on(RewardAction.FB_INVITE) || on(RewardAction.FB_POST)); // these need Facebook
		}

		// The rate prompt as the map's popups ask for it: the dialog prefab with its Rate and Later buttons.
		static Button[] PromptRating(out RateDialogUI prompt)
		{
			Managers(20);
			PlaceDialogs();
			Prefab<RateDialogUI>("RateDialogUI", d =>
			{
				Set(d, "tweenObj", Tweener<PlaneTweener>(d));
				Make<Button>(null, d).onClick.AddListener(d.RateNow);
				Make<Button>(null, d).onClick.AddListener(d.LaterClicked);
			});
			var rate = Make<RateDialog>();
			EngineLoop.Frame();
			rate.Prompt();
			EngineLoop.RunFor(1);
			prompt = Find<RateDialogUI>();
			return prompt.GetComponentsInChildren<Button>();
		}

		[Fact]
		public void D7_RatePrompt_RatingAndStayingAwayLongEnoughPaysTheOfferedGems()
		{
			var buttons = PromptRating(out var prompt);
			int offered = int.Parse(prompt.rewardedCoinsText.text);
			Tap(buttons[0]); // Rate: off to the store
			EngineLoop.Pause(true);
			Set(prompt, "exitTime", DateTime.UtcNow.AddSeconds(-10.2)); // back after ten seconds: the prompt reads the device's clock
			EngineLoop.Pause(false);
			EngineLoop.RunFor(3);
			Assert.NotNull(Dialog()); // thanks
			Assert.Equal(offered, ItemManager.Gems);
			Assert.True(UniRate.Instance.ratedThisVersion);
			Assert.False(prompt.gameObject.activeSelf);
		}

		[Fact]
		public void D7_Rules_AQuickReturnPaysNothingLaterRemindsKeepingWhatIsSavedAndTheRateButtonGoesOnceRated()
		{
			var buttons = PromptRating(out var prompt);
			var log = new List<string>();
			Application.LogCallback onLog = (text, trace, type) => log.Add(text); // the native toast logs
			Application.logMessageReceived += onLog;
			Tap(buttons[0]);
			EngineLoop.Pause(true);
			EngineLoop.Pause(false); // back at once: no review was written
			EngineLoop.RunFor(3);
			Application.logMessageReceived -= onLog;
			Assert.Equal(0, ItemManager.Gems);
			Assert.False(UniRate.Instance.ratedThisVersion);
			Assert.Contains(log, l => l.EndsWith("toast: " + TextStrings.Get(Google2u.Localization.rowIds.ID_FAKE_REVIEW_TEXT)));
			Tap(buttons[1]); // Later
			EngineLoop.RunFor(1);
			Assert.False(prompt.gameObject.activeSelf);
			Assert.True(PlayerPrefs.HasKey("UniRate.RemindedAt"));
			UniRate.Instance.ratedThisVersion = true;
			var rateMe = Make<RateMeButton>();
			EngineLoop.Frame();
			Assert.True(rateMe == null);

			// "Later" saved a date as text: what is saved beside it is still there two starts later.
			BoostManager.Instance.AddBoost(BoostType.Bomb, 3);
			int bombs = BoostManager.Instance.GetBoostCount(BoostType.Bomb);
			WelrinorSetting.Instance.userSetting.musicOn = false;
			Restart();
			Restart();
			WelrinorSetting.Instance.Initialize();
			Assert.Equal(bombs, BoostManager.Instance.GetBoostCount(BoostType.Bomb));
			Assert.False(WelrinorSetting.Instance.userSetting.musicOn);
		}

		// The map after level `won` was won: its scene (the buttons' pool with its box template, a Spine box, and the
		// popups, which open the box) and the world of the furthest level, which the world manager loads.
		static void ArriveOnMap(int won)
		{
			Managers(won + 1);
			LevelSelectController.NewUnlockedLevel = won + 1;
			WelrinorMapAchievementManager.Instance.Initialize();
			SpriteLoader.Instance.effects.gateWall = new GameObject("GateWall");
			Make<BranchPairSetup>(p => p.MapAchievementBoxPrefab = Make<MapAchievementBox>(b =>
				b.spineAnimator = Make<Spine.Unity.SkeletonAnimation>(a => a.gameObject.AddComponent<MeshRenderer>(), b)).gameObject);
			Place<ShowAdPopup>().enabled = false; // its own start is another job's
			for (int world = 1; world <= 3; world++) EngineLoop.RegisterScene(9 + world, "MapWorld00" + world, MapWorldScene);
			Place<MapWorldManager>();
			EngineLoop.RunFor(0.5f);
		}

		[Fact]
		public void D8_AchievementBoxes_TheBoxOfTheLevelJustPassedOpensAndCreditsItsGems()
		{
			ArriveOnMap(10);
			var box = Object.FindObjectsOfType<MapAchievementBox>().Single();
			Assert.Equal(MapWorldManager.Instance.worlds[1].GetLevel(10).transform.position, box.transform.position);
			ShowAdPopup.Instance.CallUnlockingFunction(); // the map's popups open it
			EngineLoop.RunFor(2.5f);
			Assert.Contains(ItemManager.Gems, new[] { 5, 10, 15 });
			Assert.Equal("Unlocked", box.spineAnimator.AnimationName);
			Assert.True(LevelSelectController.NewLevelRewardRecieved);
		}

		[Fact]
		public void D8_Rules_TheBoxesReadAndLockedOrOpenedBoxesPayNothing()
		{
			ArriveOnMap(35);
			Assert.False(WelrinorMapAchievementManager.Instance.IsAchievementLevel(31));
			Assert.Equal(new[] { 20, 40, 60 }, WelrinorMapAchievementManager.Instance.GetAchievement(3990).RewardGems);
			MapWorldManager.Instance.GetLevelAsync(50); // the map scrolls up to the world ahead
			EngineLoop.RunFor(0.5f);
			ShowAdPopup.Instance.CallUnlockingFunction();
			EngineLoop.RunFor(3);
			Assert.Equal(0, ItemManager.Gems);
			// 30, opened long ago, and 50, still ahead; the other levels have no box
			Assert.Equal("Locked Unlocked", string.Join(" ", Object.FindObjectsOfType<MapAchievementBox>().Select(b => b.spineAnimator.AnimationName).OrderBy(n => n)));
			Restart(); // a box hidden and shown again in its wait before opening still opens and pays
			ArriveOnMap(10);
			var box = Object.FindObjectsOfType<MapAchievementBox>().Single();
			ShowAdPopup.Instance.CallUnlockingFunction();
			EngineLoop.RunFor(0.5f);
			box.gameObject.SetActive(false);
			box.gameObject.SetActive(true);
			EngineLoop.RunFor(3);
			Assert.Contains(ItemManager.Gems, new[] { 5, 10, 15 });
		}

		// The level flow reports each task's progress until the quest is done.
		static void PlayTheQuest()
		{
			var quests = WelrinorQuestManager.Instance;
			foreach (var task in quests.ActiveQuest.tasks)
				while (!task.IsCompleted())
					if (task.type == WelrinorQuestType.BUBBLE) quests.BallBursed(int.Parse(task.identifier));
					else if (task.type == WelrinorQuestType.DRAGON) quests.KilledDragon(task.identifier.ToEnum<EnemyTheme>());
					else if (task.type == WelrinorQuestType.BOOST) quests.BoostUsed(task.identifier.ToEnum<BoostType>());
					else quests.LevelWon(3);
		}

		[Fact]
		public void D9_DailyQuest_TheDoneQuestIsClaimedOnceFromTheQuestScreen()
		{
			Managers(400);
			// The map's quest button (wiggling while a reward waits) and the quest popup prefab: three task rows
			// and the claim button wired to ClaimReward.
			Make<BubbleHolder>(b => b.BubbleSprites = new Sprite[3]);
			Prefab<WelrinorQuestUI>("WelrinorQuestUI", q =>
			{
				q.taskList = Enumerable.Range(0, 3).Select(_ => Make<WelrinorQuestTaskUI>(null, q)).ToArray();
				q.rewardButton = Make<Button>(null, q);
				q.rewardButton.onClick.AddListener(q.ClaimReward);
			});
			var button = Make<QuestButton>(b => b.gameObject.AddComponent<QuestWiggleAnimator>());
			var quest = WelrinorQuestManager.Instance.ActiveQuest;
			PlayTheQuest();
			EngineLoop.RunFor(1);
			Assert.True(button.GetComponent<Animation>().enabled); // a reward waits
			Tap(button);
			EngineLoop.RunFor(1);
			var ui = Find<WelrinorQuestUI>();
			Assert.Equal(quest.tasks.Count, ui.taskList.Count(t => t.gameObject.activeSelf));
			int held = Held(quest.reward.type);
			Tap(ui.rewardButton);
			Assert.Equal(held + quest.reward.quantity, Held(quest.reward.type));
			Assert.False(ui.rewardButton.interactable);
			EngineLoop.RunFor(1);
			Assert.False(button.GetComponent<Animation>().enabled);
			NewRun(400);
			Assert.True(WelrinorQuestManager.Instance.ActiveQuest.IsAwarded); // claimed once, also after a restart
		}

		[Fact]
		public void D9_Rules_TheQuestDayRunsFrom4amAndAFinishedPlayerGetsNoStarsTask()
		{
			Managers(400);
			var now = DateTime.Now;
			UnbiasedTime.Instance.timeOffset = (long)(now.Date.AddHours(2) - now).TotalSeconds; // 02:00
			var quests = WelrinorQuestManager.Instance;
			Assert.Equal(now.Date.AddHours(-20), quests.ActiveQuest.start); // yesterday 04:00
			Assert.Equal(now.Date.AddHours(4), quests.ActiveQuest.end);
			PlayTheQuest();
			UnbiasedTime.Instance.timeOffset += 3 * 3600; // 05:00: the next day's quest
			EngineLoop.Pause(true);
			EngineLoop.Pause(false);
			Assert.Equal(now.Date.AddHours(4), quests.ActiveQuest.start);
			Assert.False(quests.ActiveQuest.IsCompleted());

			Func<int, bool> anyStarsTask = maxLevel =>
			{
				LevelPlayerPrefs.SetMaxUnlockedLevel(maxLevel);
				var found = false;
				for (int day = 0; day < 30; day++)
				{
					UnbiasedTime.Instance.timeOffset += 24 * 3600;
					quests.Initialize();
					found |= quests.ActiveQuest.tasks.Any(t => t.type == WelrinorQuestType.STARS);
				}
				return found;
			};
			Assert.True(anyStarsTask(4000)); // the last level is still to win
			Assert.False(anyStarsTask(4001)); // all levels won
		}
	}
}
