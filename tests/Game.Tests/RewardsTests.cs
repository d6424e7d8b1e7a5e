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

		public override void Dispose()
		{
			UnbiasedTime.Instance.timeOffset = 0;
			base.Dispose();
		}

		// ---- what the scenes hold ----

		/// <summary>T on a new object; set runs first, then the empty reference fields get new child objects
		/// (filled the same way), as the scene wires them; then the object wakes.</summary>
		static T Make<T>(Action<T> set = null, Component parent = null, int depth = 0) where T : Component
		{
			var go = new GameObject(typeof(T).Name);
			go.SetActive(false);
			if (parent != null) go.transform.SetParent(parent.transform, false);
			if (typeof(WelrinorText).IsAssignableFrom(typeof(T))) go.AddComponent<Text>();
			var c = go.GetComponent<T>() ?? go.AddComponent<T>();
			if (c is TweenMeNonUI tween) tween.showEffect = TweenMe.ShowEffect.Scale0to1;
			if (set != null) set(c);
			for (var t = c.GetType(); depth < 3 && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(All | BindingFlags.DeclaredOnly))
				{
					var ft = f.FieldType;
					if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField))) || ft.IsAbstract || f.GetValue(c) as Object != null) continue;
					if (ft == typeof(GameObject) || ft == typeof(Transform))
					{
						var child = new GameObject(f.Name);
						child.transform.SetParent(c.transform, false);
						f.SetValue(c, ft == typeof(Transform) ? (object)child.transform : child);
					}
					else if (typeof(Component).IsAssignableFrom(ft)) f.SetValue(c, typeof(RewardsTests).GetMethod("Make", BindingFlags.Static | BindingFlags.NonPublic).MakeGenericMethod(ft).Invoke(null, new object[] { null, c, depth + 1 }));
				}
			go.SetActive(true);
			return c;
		}

		static void Tap(Component c) { c.GetComponent<Button>().onClick.Invoke(); }

		// A clip's animation event: Unity calls the named method on the object's components.
		static void AnimEvent(Component c, string method) { c.GetType().GetMethod(method, All).Invoke(c, null); }

		// What the first scene holds and what the Loader starts, for a player at the given level.
		static void Managers(int level = 1)
		{
			LevelPlayerPrefs.SetMaxUnlockedLevel(level);
			WelrinorSingleton<WelrinorUpdateManager>.Instance.Initialize();
			WelrinorSingleton<LocalAnalytics>.Instance.Initialize();
			WelrinorSingleton<WelrinorSetting>.Instance.Initialize();
			WelrinorSingleton<WelrinorTween>.Instance.Initialize();
			WelrinorSingleton<WelrinorEventManager>.Instance.Initialize();
			WelrinorSingleton<TextStrings>.Instance.Initialize("EN");
			WelrinorSingleton<ItemManager>.Instance.Initialize();
			WelrinorSingleton<UnlockManager>.Instance.Initialize();
			WelrinorSingleton<BoostManager>.Instance.Initialize();
			Make<BaseManager>();
			Make<WelrinorToast>();
			Place<SpriteLoader>();
		}

		// The quit saves; the next run starts on the same data folder.
		static void NewRun(int level)
		{
			Application.Quit();
			EngineLoop.Frame();
			EngineLoop.Reset(Application.persistentDataPath);
			typeof(GameTest).GetMethod("ResetSingletons", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
			Managers(level);
		}

		// The gift overlay of the map and level scenes: a mover per gift kind (an icon with its effect and
		// sound) and the counter it flies to.
		static GiftUI PlaceGiftUI()
		{
			return Make<GiftUI>(ui =>
			{
				foreach (var kind in new[] { "gem", "life", "bomb", "colorful", "arrow", "fireball", "snake" })
				{
					var mover = Make<MoveMe>(null, ui);
					mover.gameObject.AddComponent<WelrinorAudioSource>();
					mover.gameObject.SetActive(false);
					typeof(GiftUI).GetField(kind + "Mover").SetValue(ui, mover.gameObject);
				}
				ui.giftTopBar = Make<TopBar>(t => { t.gameObject.AddComponent<Canvas>(); t.gameObject.AddComponent<GraphicRaycaster>(); }, ui);
			});
		}

		// ---- D1 gifts ----

		[Fact]
		public void D1_Gifts_FlyToTheCountersAndAGiftInFlightIsCreditedOnceAfterARestart()
		{
			Managers(15);
			PlaceGiftUI();
			int bombs = BoostManager.Instance.GetBoostCount(BoostType.Bomb);
			GiftManager.Instance.GiveGifts(new List<GiftManager.GiftReward> { new GiftManager.GiftReward(GiftType.GEMS, 10, ReasonLabel.Unknown), new GiftManager.GiftReward(GiftType.BOMB, 2, ReasonLabel.Unknown) });
			Assert.Equal(0, ItemManager.Gems); // still flying
			EngineLoop.RunFor(3);
			Assert.Equal(10, ItemManager.Gems);
			Assert.Equal(bombs + 2, BoostManager.Instance.GetBoostCount(BoostType.Bomb));

			GiftManager.Instance.AddGems(7, ReasonLabel.Unknown);
			EngineLoop.RunFor(0.5f);
			NewRun(15); // quit while the gems fly
			Assert.Equal(10, ItemManager.Gems);
			var ui = PlaceGiftUI();
			Assert.True(ui.AwardPendingGifts());
			EngineLoop.RunFor(3);
			Assert.Equal(17, ItemManager.Gems);
			NewRun(15);
			Assert.False(PlaceGiftUI().AwardPendingGifts());
		}
	}
}
