// Jobs C1-C3: the shop and buying (C1), restoring purchases (C2), timed sales (C3), and the billing and
// sale rules they rest on. The billing stand-in answers unpaid; a test sets it to paid with TestPaid.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Each test builds only the scene objects it needs with PlaceScene, PlaceShop or
	/// PlaceAdButton, advances frames through EngineLoop, and then checks UI text, ItemManager
	/// counts and BillingManager state.
	/// </summary>
	public class StoreTests : GameTest
	{
		// ---- C1: buy a product ----

		[Fact]
		public void C1_Shop_TapItem_UnpaidPurchaseTellsPlayerNotCharged()
		{
			PlaceScene();
			var item = PlaceShop("GemLarge");
			EngineLoop.Frame();
			// The shop opens with "Map" as its source, and RunFor(1f) gives it frames to fill in
			// the item's price and count before they are read.
			ShopUI.Instance.Show("Map");
			EngineLoop.RunFor(1f);
			Assert.Equal("$0.99", item.price.text);
			// 520 is the GemLarge reward with no sale running, the same value as its row in the
			// theory below.
			Assert.Equal("520", item.count.text);

			// The click starts a purchase, and the two seconds give the failure dialog time to
			// appear.
			item.FireClick();
			EngineLoop.RunFor(2f);

			var dialog = UnityEngine.Object.FindObjectOfType<WelrinorDialogUI>();
			Assert.Equal("Purchase failed", dialog.titleText.Get());
			Assert.Equal("You have not been charged.", dialog.mainText.Get());
			Assert.Equal(0, ItemManager.Gems);
			// The loading overlay shown during the purchase is hidden again once the purchase has
			// failed.
			Assert.False(WelrinorLoading.Instance.content.activeSelf);
		}

		[Fact]
		public void Buying_BeforeBillingConnects_AsksToEnableBillingAndCreditsNothing()
		{
			// BillingManager is left uninitialized, so the tap reaches billing before it has
			// connected.
			PlaceScene(initBilling: false);
			var adButton = PlaceAdButton("GemSmall");
			EngineLoop.Frame();
			adButton.FireClick();
			EngineLoop.RunFor(1f);

			var dialog = UnityEngine.Object.FindObjectOfType<WelrinorDialogUI>();
			Assert.Equal("Purchases unavailable", dialog.titleText.Get());
			Assert.StartsWith("In-app purchases are not available.", dialog.mainText.Get());
			// The player gets a message and no buy dialog.
			Assert.Null(UnityEngine.Object.FindObjectOfType<WelrinorBuyDialogUI>());
			Assert.Equal(0, ItemManager.Gems);
		}

		[Fact]
		public void C1_PaidPurchase_VerifiedByTheServer_NextAwardedAtOnce_ReplayRefusedAndTheNextHeldBack()
		{
			var server = StartServer();
			PlaceScene();
			Welrinor.Dalmelix.API.DalmelixAPI.Instance.Initialize();
			UM_InAppPurchaseManager.TestPaid = true;
			UM_PurchaseResult paid = null;
			// The handler keeps the latest result, so the TransactionId of each purchase can be
			// checked and handed back later.
			UM_InAppPurchaseManager.Client.OnPurchaseFinished += r => paid = r;
			var adButton = PlaceAdButton("GemMedium");
			EngineLoop.RunFor(0.5f);

			adButton.FireClick();
			// The buy dialog is looked up straight after the click, with no frames run, so it must
			// exist as soon as the tap is handled.
			var buy = UnityEngine.Object.FindObjectOfType<WelrinorBuyDialogUI>();
			Assert.Equal("$0.99", buy.buyButton.myText.text);
			buy.buyButton.FireClick();
			var billing = BillingManager.Instance;
			// Both conditions must hold within ten seconds: the receipt has reached
			// /prod/purchase/google and the status has turned VERIFIED.
			Assert.True(EngineLoop.RunUntil(() => server.Requests.Any(r => r.Path == "/prod/purchase/google") && billing.lastVerificationStatus == BillingManager.VerificationStatus.VERIFIED, 10f));
			// 250 gems is the GemMedium reward with no sale.
			Assert.Equal(250, ItemManager.Gems);
			Assert.True(billing.Purchased.Contains(paid.TransactionId) && billing.Awarded.Contains(paid.TransactionId));
			var sent = server.Requests.Single(r => r.Path == "/prod/purchase/google");
			Assert.Contains(paid.TransactionId, sent.Body);
			// The escaped quotes show that the receipt travels as a JSON string nested inside the
			// request body.
			Assert.Contains("\\\"productId\\\":\\\"GemMedium\\\"", sent.Body);
			// This keeps the first result, because the next purchase replaces the value in paid.
			var first = paid;

			// Verified: the next purchase is awarded before its own validation, which passes too; the tier counts both.
			billing.Purchase("GemMedium", "Test");
			EngineLoop.RunFor(0.5f);
			// After only half a second the gems already read 250 + 250 = 500, before the second
			// validation (awaited next) has finished.
			Assert.Equal(500, ItemManager.Gems);
			Assert.True(EngineLoop.RunUntil(() => server.Requests.Count(r => r.Path == "/prod/purchase/google") == 2 && billing.lastVerificationStatus == BillingManager.VerificationStatus.VERIFIED, 10f));
			// GetUserNow fetches the user again, so the tier value can update.
			Welrinor.Dalmelix.API.DalmelixAPIUserDeviceManager.Instance.GetUserNow();
			Assert.True(EngineLoop.RunUntil(() => AdvManager.Instance.GlobalTierValue > 0, 10f));
			// 1.98 is two GemMedium buys at $0.99 each, checked to three decimals.
			Assert.Equal(1.98f, AdvManager.Instance.GlobalTierValue, 3);

			// The first receipt handed on again: credited no second time, and refused as already validated; its replay under
			// another transaction then waits for its verification, is refused, and the player gets nothing.
			billing.ValidatePurchase(first);
			Assert.True(EngineLoop.RunUntil(() => billing.lastVerificationStatus == BillingManager.VerificationStatus.FAILED, 10f));
			Assert.Equal(500, ItemManager.Gems);
			first.TransactionId = "GPA.replayed";
			billing.ValidatePurchase(first);
			// This waits for the fourth request (first buy, second buy, first replay, renamed
			// replay), and the extra second leaves room for any late award.
			EngineLoop.RunUntil(() => server.Requests.Count(r => r.Path == "/prod/purchase/google") == 4, 10f);
			EngineLoop.RunFor(1f);
			Assert.Equal(500, ItemManager.Gems);
			Assert.False(billing.Awarded.Contains("GPA.replayed"));
			Assert.Equal(BillingManager.VerificationStatus.FAILED, billing.lastVerificationStatus);
			Assert.Null(UnityEngine.Object.FindObjectOfType<WelrinorDialogUI>()); // and no message
		}

		/// <summary>
		/// Row values are id, gems, tier and discount with no sale, then gems and discount under a
		/// 10% in-app bonus. For example, GemLarge gives 520 × 1.1 = 572 and 250 × 1.1 = 275 for
		/// GemMedium, while packs grant no gems.
		/// </summary>
		[Theory]
		[InlineData("GemSmall", 50, 1, 0, 55, 10)]
		[InlineData("GemMedium", 250, 5, 0, 275, 10)]
		[InlineData("GemLarge", 520, 10, 4, 572, 14)]
		[InlineData("GemExtraLarge", 1060, 20, 6, 1166, 17)]
		[InlineData("GemExtraExtraLarge", 2800, 50, 12, 3080, 23)]
		[InlineData("WelcomePack", 0, 5, 0, 0, 0)]
		[InlineData("PremiumPack", 0, 25, 0, 0, 0)]
		[InlineData("IndependencePack", 0, 10, 0, 0, 0)]
		[InlineData("ChristmasPack", 0, 10, 0, 0, 0)]
		[InlineData("LevelUp2", 0, 2, 0, 0, 0)]
		public void Products_RewardTierAndDiscount_WithAndWithoutASale(string id, int gems, int tier, int discount, int saleGems, int saleDiscount)
		{
			var billing = BillingManager.Instance;
			Assert.Equal(tier, BillingManager.GetTier(id));
			Assert.Equal(gems, billing.GetRewardNumber(id).Gold);
			Assert.Equal(discount, billing.GetDiscountPercentage(id));

			// The sale began a minute ago, so it is already active when the rewards are read
			// again.
			DailySale.Add(new DailySale.SaleInfo(10, DailySale.SaleInfo.Type.IN_APP_BONUS, DateTime.UtcNow.AddMinutes(-1), 1));
			Assert.Equal(saleGems, billing.GetRewardNumber(id).Gold);
			// Passing true returns the pre-sale count, which equals the gems value from the row.
			Assert.Equal(gems, billing.GetRewardNumber(id, true).Gold);
			Assert.Equal(saleDiscount, billing.GetDiscountPercentage(id));
		}

		[Fact]
		public void PackDialog_ShowsThePackContents_PaidBuyMarksPackRaisesCapAndFillsLives()
		{
			PlaceScene();
			UM_InAppPurchaseManager.TestPaid = true;
			// Starting from one life makes the fill up to the new cap visible.
			ItemManager.Lifes = 1;
			EngineLoop.Frame();
			// For this product BuyItem returns the pack dialog, so the cast holds.
			var pack = (WelrinorPackDialogUI)BuyDialog.Instance.BuyItem("ChristmasPack", source: "Map");
			EngineLoop.RunFor(1f);
			Assert.Equal(new[] { "5", "8", "x10", "x10", "25h" }, new[] { pack.heartOld.text, pack.heartNew.text, pack.bombCount.text, pack.colorCount.text, pack.infiniteLifeText.text });

			pack.buyButton.FireClick();
			EngineLoop.RunFor(1f);
			Assert.True(SeasonalPackManager.Instance.IsPackPurchased(SeasonalPackManager.PackType.CHRISTMAS));
			// The cap rises from the old 5 hearts to the new 8 shown in the dialog, and the lives
			// are filled up to that cap.
			Assert.Equal(8, ItemManager.CapOfLife);
			Assert.Equal(8, ItemManager.Lifes);
			Assert.True(ItemManager.Instance.HasInfiniteLife);
		}

		// ---- C2: restore purchases ----

		[Fact]
		public void C2_RestoreButton_PaidRestoreTellsPlayerPurchasesRestored()
		{
			var toast = PlaceScene();
			UM_InAppPurchaseManager.TestPaid = true;
			var restore = Child<Button>(null, "RestoreButton").gameObject.AddComponent<RestoreButtonIos>();
			// Off iOS the button removes itself at the end of its first frame: the tap comes before.
			restore.FireClick();
			EngineLoop.RunFor(2f);

			// Unity's equality treats a destroyed component as null, so this proves the button
			// removed itself.
			Assert.True(restore == null);
			Assert.Equal("Your purchases have been restored.", toast.textUI.text);
		}

		// ---- C3: sales ----

		[Fact]
		public void C3_Sale_NowSaleShowsInShopFooterAndItemBonus_KeptAcrossRuns()
		{
			PlaceScene();
			AppConfig.TEST = true; // the game's own test mode: a sale now, every start
			SaleManager.Instance.Initialize();
			// Test mode is turned off straight after Initialize, so only the sale set-up sees it.
			AppConfig.TEST = false;
			var item = PlaceShop("GemLarge");
			EngineLoop.Frame();
			ShopUI.Instance.Show("Map");
			// Four seconds gives the shop time to show its sale footer and update the item.
			EngineLoop.RunFor(4f);

			int sale = SaleManager.Instance.GetIAPSale();
			Assert.Contains(sale, new[] { 5, 7, 9, 11 });
			var footer = ShopUI.Instance.saleFooter.GetComponentInChildren<WelrinorText>();
			Assert.Matches(@"^\+" + sale + @"% bonus, ends in \d\d:\d\d", footer.Get());
			// The count shows the reward with the sale applied, while preSaleCount keeps the plain
			// 520.
			Assert.Equal(BillingManager.Instance.GetRewardNumber("GemLarge").Gold.ToString(), item.count.text);
			Assert.Equal("520", item.preSaleCount.text);
			Assert.Equal(BillingManager.Instance.GetDiscountPercentage("GemLarge") + "%", item.hangerDiscount.GetComponentInChildren<WelrinorText>().Get());

			SaleManager.Instance.SaleViewed();
			SaleManager.Instance.GetFutureSales(new[] { 23, 72 });
			// After the restart, Initialize reads back the same sale that was saved before it.
			Restart();
			SaleManager.Instance.Initialize();
			Assert.Equal(sale, SaleManager.Instance.GetIAPSale());
		}

		[Fact]
		public void Sales_OnlyActiveInAppBonusCounts_FutureSalesStartLaterAndGrow()
		{
			var now = DateTime.UtcNow;
			// This sale started three hours ago and counts as ended, the next has not started yet,
			// and the BONUS_MULTIPLIER one is the wrong type.
			DailySale.Add(new DailySale.SaleInfo(30, DailySale.SaleInfo.Type.IN_APP_BONUS, now.AddHours(-3), 1));
			DailySale.Add(new DailySale.SaleInfo(40, DailySale.SaleInfo.Type.IN_APP_BONUS, now.AddHours(1), 1));
			DailySale.Add(new DailySale.SaleInfo(50, DailySale.SaleInfo.Type.BONUS_MULTIPLIER, now.AddMinutes(-1), 1));
			DailySale.Add(new DailySale.SaleInfo(5, DailySale.SaleInfo.Type.IN_APP_BONUS, now.AddMinutes(-1), 1));
			DailySale.Add(new DailySale.SaleInfo(9, DailySale.SaleInfo.Type.IN_APP_BONUS, now.AddMinutes(-1), 1));
			// Of the two active in-app bonuses, 5 and 9, the result is 9.
			Assert.Equal(9, SaleManager.Instance.GetIAPSale());
			Assert.Equal(9f, SaleManager.Instance.GetIAPSaleInfo().sale);

			// One sale is made for each entry in the array, with the second one starting 72 hours
			// from now.
			var future = SaleManager.Instance.GetFutureSales(new[] { 23, 72 });
			Assert.Equal(2, future.Count);
			Assert.All(future, s => Assert.True(s.IsWaiting() && s.IsValid()));
			Assert.Contains(future[0].sale, new[] { 5f, 10f });
			Assert.Contains(future[1].sale, new[] { 7f, 15f });
			// The first sale lasts 6 hours and the second 9 hours, checked to three decimals.
			Assert.Equal(6, (future[0].end - future[0].start).TotalHours, 3);
			Assert.Equal(9, (future[1].end - future[1].start).TotalHours, 3);
			Assert.Equal(72, (future[1].start - now).TotalHours, 1);
		}

		[Fact]
		public void SaleAdButton_ShowsTheSaleAgainAfterTheBackupWasShown()
		{
			PlaceScene();
			LevelPlayerPrefs.SetMaxUnlockedLevel(10);
			var bar = new GameObject("MapButtons").transform;
			var button = Inactive<SaleAdButton>("SaleAdButton", bar);
			button.gameObject.AddComponent<Image>();
			button.gameObject.AddComponent<LayoutElement>();
			button.content = Child<Transform>(button, "Content").gameObject;
			button.sale = Label(button.content.transform, "Sale");
			var backup = button.backupButton = Child<Transform>(bar, "BackupButton").gameObject;
			Set(button, "footer", Child<Transform>(button, "Footer").gameObject);
			// The button runs its start-up only here, once every reference it uses has been set.
			button.gameObject.SetActive(true);
			// No sale: the backup button takes the place.
			Assert.True(backup.activeSelf);
			Assert.False(button.content.activeSelf);

			DailySale.Add(new DailySale.SaleInfo(7, DailySale.SaleInfo.Type.IN_APP_BONUS, DateTime.UtcNow.AddMinutes(-1), 1));
			// Each disable and enable lets the button choose again, and the loop stops after 100
			// tries or as soon as the backup is hidden.
			for (int i = 0; i < 100 && backup.activeSelf; i++)
			{
				button.gameObject.SetActive(false);
				button.gameObject.SetActive(true);
			}
			Assert.False(backup.activeSelf);
			Assert.True(button.content.activeSelf);
			Assert.True(button.GetComponent<Image>().enabled);
			// The label shows the 7 from the sale added above.
			Assert.Equal("7%", button.sale.Get());
		}

		// ---- what the scenes hold ----

		// The first scene's objects these jobs use, as the Loader initializes them; the dialog maker also has the pack dialog.
		static WelrinorToast PlaceScene(bool initBilling = true)
		{
			WelrinorUpdateManager.Instance.Initialize();
			Place<TextStrings>();
			PlaceSound();
			Place<SpriteLoader>();
			PlaceLoading(out _, out _);
			// The pack dialog prefab is built here and stored in the dialog maker.
			var p = PlaceDialogs().dialogPackUIPrefab = DialogPrefab<WelrinorPackDialogUI>("PackDialogUI");
			// Every public TextMeshProUGUI field gets a child named after it, which is how
			// heartOld, bombCount and the other texts read in the pack test exist.
			foreach (var f in typeof(WelrinorPackDialogUI).GetFields().Where(f => f.FieldType == typeof(TextMeshProUGUI)))
				f.SetValue(p, Child<TextMeshProUGUI>(p, f.Name));
			p.buyButton = DialogButton(Child<WelrinorDialogButton>(p, "BuyButton"));
			// Set assigns fields by name, so the names used here must match the dialog's own
			// fields.
			Set(p, "heartIncDescription", Label(p, "HeartDescription"));
			Set(p, "infiniteLifeDescription", Label(p, "InfiniteDescription"));
			var footer = Child<PackSaleFooter>(p, "SaleFooter");
			Set(footer, "saleText", Label(footer, "Text"));
			Set(footer, "tweenMe", Tweener<TweenMe>(footer));
			Set(p, "saleFooter", footer);

			// The managers are initialized after the UI they may look up.
			ItemManager.Instance.Initialize();
			BoostManager.Instance.Initialize();
			LocalAnalytics.Instance.Initialize();
			// When initBilling is false this step is skipped, which is what the
			// billing-unavailable test relies on.
			if (initBilling)
				BillingManager.Instance.Initialize();
			return PlaceToast();
		}

		// The shop panel with one host holding the item of the product, and the sale footer.
		static InAppItem PlaceShop(string productId)
		{
			// The shop stays inactive until it is switched on at the end of this method, so its
			// start-up finds every reference in place.
			var shop = Inactive<ShopUI>();
			var panel = Child<Transform>(shop, "Panel");
			shop.myTweener = Tweener<PlaneTweener>(panel);
			shop.gemCounter = Tweener<TweenMe>(Child<Transform>(shop, "GemCounter"));
			var host = Child<Transform>(panel, "Host");
			shop.hosts = new[] { host.gameObject };
			var footer = Child<SaleFooter>(panel, "SaleFooter");
			shop.saleFooter = Tweener<TweenMe>(footer);
			Label(footer, "Text");
			shop.saleObjs = new[] { footer.gameObject };

			// The item's object is named after the product.
			var item = Child<InAppItem>(host, productId);
			item.productId = productId;
			item.price = Child<TextMeshProUGUI>(item, "Price");
			item.count = Child<TextMeshProUGUI>(item, "Count");
			item.preSaleCount = Child<TextMeshProUGUI>(Child<Transform>(item, "PreSale"), "Count");
			item.icon = Child<Image>(item, "Icon");
			item.hangerDiscount = Child<SaleItem>(item, "Hanger");
			Label(item.hangerDiscount, "Text");
			shop.gameObject.SetActive(true);
			return item;
		}

		static IAPProductAdButton PlaceAdButton(string productId)
		{
			// The unlocked level is set before the button is activated, so it is already in place
			// when the button starts up.
			LevelPlayerPrefs.SetMaxUnlockedLevel(12);
			var button = Inactive<IAPProductAdButton>();
			button.gameObject.AddComponent<Image>();
			button.productToShow = productId;
			Set(button, "footer", Child<Transform>(button, "Footer").gameObject);
			button.gameObject.SetActive(true);
			return button;
		}
	}
}
