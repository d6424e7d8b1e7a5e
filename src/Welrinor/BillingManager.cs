/*
 * Runs in-app purchases end to end. Initialize restores the saved verification state and
 * transaction histories, hooks the store client's connect, purchase and restore events, and
 * connects. Purchase marks the manager busy and starts a store purchase. PurchaseFinished records
 * the transaction and hands it to ValidatePurchase, which either awards at once or waits for the
 * server check; ValidationFinished then updates lastVerificationStatus and may award. Award turns
 * a product id into rewards through GetRewardNumber and records the transaction in Awarded to stop
 * repeats, while GetTier, GetBaseGems and GetDiscountPercentage derive shop values from product
 * ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;
using rowIds = Google2u.Localization.rowIds;
using Welrinor.Dalmelix.API;
using UnityEngine;

namespace Welrinor
{
	public class BillingManager : WelrinorSingleton<BillingManager>
	{
		public static System.Action BillingLoaded = delegate
		{
		};
		public static System.Action ProductAwarded = delegate
		{
		};
		/// <summary>
		/// Set by SetProcessing and cleared by ResetProcessing; while it is true, Purchase refuses
		/// new purchases.
		/// </summary>
		public bool IsProcessing;
		private const string PP_KEY_LastVerificationStatus = "BillingManager.LastVerificationStatus";
		private const string PP_KEY_PurchasedTransactions = "BillingManager.PurchasedTransaction";
		private const string PP_KEY_AwardedTransactions = "BillingManager.AwardedTransaction";
		/// <summary>
		/// Seconds, on unscaled time, after which a purchase still marked as processing is cleared
		/// anyway.
		/// </summary>
		private const float RESET_PROCESSING_TIME = 5f;

		[Serializable]
		public class BillingTransaction
		{
			public string TransactionId { get; set; }
			public string ProductId { get; set; }

			public BillingTransaction()
			{
			}

			public BillingTransaction(string transactionId, string productId)
			{
				TransactionId = transactionId;
				ProductId = productId;
			}
		}

		/// <summary>
		/// Serialized to JSON in ObscuredPrefs. Add keeps at most one entry per transaction id,
		/// keeping the first product id seen for it.
		/// </summary>
		[Serializable]
		public class TransactionHistory
		{
			public List<BillingTransaction> Transactions = new List<BillingTransaction>();

			public TransactionHistory()
			{
			}

			public bool Contains(string transactionId)
			{
				return Transactions.Any(x => x.TransactionId == transactionId);
			}

			public bool ContainsProduct(string productId)
			{
				return Transactions.Any(x => x.ProductId == productId);
			}

			public void Add(string transactionId, string productId)
			{
				if (!Contains(transactionId))
					Transactions.Add(new BillingTransaction(transactionId, productId));
			}
		}

		/// <summary>
		/// Starts as VERIFIED, so when nothing is stored the first purchase is awarded before its
		/// server check. ValidatePurchase sets PENDING, and ValidationFinished sets VERIFIED or
		/// FAILED.
		/// </summary>
		public BillingManager.VerificationStatus lastVerificationStatus = BillingManager.VerificationStatus.VERIFIED;
		public BillingManager.TransactionHistory Awarded = new BillingManager.TransactionHistory();
		public BillingManager.TransactionHistory Purchased = new BillingManager.TransactionHistory();
		/// <summary>
		/// Id of the LeanTween delayed call that resets processing, or null before the first
		/// purchase.
		/// </summary>
		private int? processingTween;
		public class Ids
		{
			public const string GOLD_S = "GemSmall";
			public const string GOLD_M = "GemMedium";
			public const string GOLD_L = "GemLarge";
			public const string GOLD_XL = "GemExtraLarge";
			public const string GOLD_XXL = "GemExtraExtraLarge";
			public const string WELCOME_PACK = "WelcomePack";
			public const string PREMIUM_PACK = "PremiumPack";
			public const string LEVELUP_1 = "LevelUp1";
			public const string LEVELUP_2 = "LevelUp2";
			public const string LEVELUP_5 = "LevelUp5";
			public const string CHRISTMAS_PACK = "ChristmasPack";
			public const string INDEPENDENCE_PACK = "IndependencePack";
		}
		public class Currency
		{
			public int Gold { get; private set; }
			public int Diamond { get; private set; }
			public int Bomb { get; private set; }
			public int Colorful { get; private set; }
			public int Hearts { get; private set; }
			public int InfiniteLifeHours { get; private set; }

			private Currency()
			{
			}

			public static BillingManager.Currency Empty()
			{
				return new BillingManager.Currency();
			}

			public static BillingManager.Currency FromGold(int gold)
			{
				return new BillingManager.Currency { Gold = gold };
			}

			/// <summary>
			/// Applies a percentage bonus to both amounts and truncates: gold 100, diamond 10 and
			/// sale 50 give 150 and 15.
			/// </summary>
			public static BillingManager.Currency FromGems(int gold, int diamond, int sale)
			{
				return new BillingManager.Currency { Gold = (int)(gold * (1 + sale / 100.0f)), Diamond = (int)(diamond * (1 + sale / 100.0f)) };
			}

			/// <summary>
			/// InfiniteLifeHours is capped at 100, so 150 becomes 100.
			/// </summary>
			public static BillingManager.Currency FromBoost(int hearts, int bomb, int colorful, int infiniteLifeHours)
			{
				return new BillingManager.Currency()
				{
					Hearts = hearts,
					Bomb = bomb,
					Colorful = colorful,
					InfiniteLifeHours = Math.Min(infiniteLifeHours, 100)
				};
			}

			/// <summary>
			/// Raises only Gold by the sale percent and truncates: 250 with sale 50 gives 375.
			/// </summary>
			public void AddGoldSale(int sale)
			{
				Gold = (int)(Gold * (1 + sale / 100.0f));
			}
		}

		public static class Analytics
		{
			public const string CATEGORY = "Purchase";
			public const string START = "Start";
			public const string FINISHED = "Finished";
			public const string CANCELLED = "Cancelled";
			public const string VERIFYING = "Verifying";
			public const string VERIFIED = "Verified";
			public const string VERIFICATION_ERROR = "VerificationError";
			public const string VERIFIED_FAIL = "VerifiedFailed";
			public const string AWARD = "Award";
			public const string PURCHASE_VALIDATION = "PurchaseValidation";
		}

		/// <summary>
		/// Persisted as its int value under PP_KEY_LastVerificationStatus, so the numbers must not
		/// change.
		/// </summary>
		public enum VerificationStatus
		{
			NONE = 0,
			VERIFIED = 1,
			FAILED = 2,
			PENDING = 3,
			ERROR = 4
		}

		public void Initialize()
		{
			WelrinorLog.Info(name + " Initialize");

			// Saved values replace the current ones, and the current fields serve as defaults when
			// nothing was stored.
			lastVerificationStatus = (VerificationStatus)ObscuredPrefs.GetInt(PP_KEY_LastVerificationStatus, (int)VerificationStatus.VERIFIED);
			Purchased = WelrinorJsonConvert.DeserializeObscuredPrefs<TransactionHistory>(PP_KEY_PurchasedTransactions, Purchased);
			Awarded = WelrinorJsonConvert.DeserializeObscuredPrefs<TransactionHistory>(PP_KEY_AwardedTransactions, Awarded);

			// Each handler is removed before being added, so calling Initialize again, as
			// BillingFinished arranges on failure, does not subscribe it twice.
			UM_InAppPurchaseManager.Client.OnServiceConnected -= BillingFinished;
			UM_InAppPurchaseManager.Client.OnServiceConnected += BillingFinished;
			UM_InAppPurchaseManager.Client.OnPurchaseFinished -= PurchaseFinished;
			UM_InAppPurchaseManager.Client.OnPurchaseFinished += PurchaseFinished;
			UM_InAppPurchaseManager.Client.OnRestoreFinished -= RestoreFinished;
			UM_InAppPurchaseManager.Client.OnRestoreFinished += RestoreFinished;
			UM_InAppPurchaseManager.Client.Connect();
			WelrinorSingleton<DalmelixPurchaseValidator>.Instance.Initialize();

			isCancelDialogVisible = false;
		}

		/// <summary>
		/// After the base save, writes the verification status and both transaction histories to
		/// ObscuredPrefs, with the histories as JSON.
		/// </summary>
		protected override void Save()
		{
			base.Save();

			ObscuredPrefs.SetInt(PP_KEY_LastVerificationStatus, (int)lastVerificationStatus);
			ObscuredPrefs.SetString(PP_KEY_PurchasedTransactions, WelrinorJsonConvert.Serialize(Purchased));
			ObscuredPrefs.SetString(PP_KEY_AwardedTransactions, WelrinorJsonConvert.Serialize(Awarded));
		}

		/// <summary>
		/// Fetches Android product details and asks the store to restore purchases; RestoreFinished
		/// shows a toast one second after a successful restore.
		/// </summary>
		public void Reload()
		{
			WelrinorLog.Info(name + "Reloading inventory ");
			AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
			UM_InAppPurchaseManager.Client.RestorePurchases();
		}

		private void RestoreFinished(UM_BaseResult result)
		{
			if (result.IsSucceeded)
			{
				LeanTween.delayedCall(gameObject, 1f, () =>
				{
					WelrinorSingletonSafe<WelrinorToast>.Instance.ShowWelrinor(TextStrings.Get(rowIds.ID_RESTORE_COMPLETED), 4f);
				}).setIgnoreTimeScale(true);
			}
		}

		private void BillingFinished(UM_BillingConnectionResult res)
		{
			if (res.isSuccess)
			{
				WelrinorLog.Info(name + " Billing Data Loaded");
				BillingLoaded();
			}
			else
			{
				WelrinorLog.Warn(name + ": Failed to get Billing connection: " + res.message);
				// On a failed connection, Initialize runs again when internet becomes available;
				// removing before adding keeps a single subscription.
				WelrinorReachability.InternetAvailable -= Initialize;
				WelrinorReachability.InternetAvailable += Initialize;
			}
		}

		/// <summary>
		/// Marks a purchase in progress and shows the loading overlay. It replaces any earlier
		/// timer with one that calls ResetProcessing after RESET_PROCESSING_TIME, so the flag
		/// clears even if no PurchaseFinished arrives.
		/// </summary>
		private void SetProcessing()
		{
			IsProcessing = true;
			WelrinorSingletonSafe<WelrinorLoading>.Instance.Show();
			CancelProcessingTween();
			processingTween = LeanTween.delayedCall(RESET_PROCESSING_TIME, ResetProcessing).setIgnoreTimeScale(true).id;
		}

		private void ResetProcessing()
		{
			CancelProcessingTween();
			IsProcessing = false;
			WelrinorSingletonSafe<WelrinorLoading>.Instance.Hide();
		}

		private void CancelProcessingTween()
		{
			if (processingTween != null)
				LeanTween.cancel(processingTween.Value);
		}

		public void Purchase(string id, string source = null)
		{
			// Without a connection this only starts connecting and returns, so the caller must
			// call Purchase again once connected.
			if (!UM_InAppPurchaseManager.Client.IsConnected)
			{
				UM_InAppPurchaseManager.Client.Connect();
				return;
			}
			if (IsProcessing)
			{
				WelrinorLog.Error("BillingManager is still processing and you are trying to buy item");
				return;
			}

			WelrinorLog.Info(name + "Purchasing: " + id);
			WelrinorGoogleAnalytics.Client.SendEventHit(Analytics.CATEGORY, id, Analytics.START, -1);
			SetProcessing();

			// Kept for the item hit sent by ReportVerifiedPurchaseToAnalytics, and cleared when a
			// purchase fails.
			purchaseSource = source;
			UM_InAppPurchaseManager.Client.Purchase(id);
		}

		string purchaseSource;
		bool isCancelDialogVisible = false;

		private void PurchaseFinished(UM_PurchaseResult purchase)
		{
			// Processing ends on every result, success or not.
			ResetProcessing();
			if (purchase.isSuccess == true)
			{
				WelrinorLog.Info(name + "[Success] Product " + purchase.product.id + " purchased and consumed.");

				// The transaction is recorded as purchased before validation, whatever the outcome
				// of validation.
				Purchased.Add(purchase.TransactionId, purchase.product.id);
				ValidatePurchase(purchase);
				WelrinorGoogleAnalytics.Client.SendEventHit(Analytics.CATEGORY, GetPurchaseId(purchase), purchase.TransactionId, -1);
			}
			else
			{
				purchaseSource = null;
				// The failure dialog opens half a second later on unscaled time;
				// ShowCancelPurchaseDialog skips it while one is already open.
				LeanTween.delayedCall(0.5f, ShowCancelPurchaseDialog).setIgnoreTimeScale(true);
				WelrinorLog.Info(purchase.product.id + " purchase Failed");
				WelrinorGoogleAnalytics.Client.SendEventHit(Analytics.CATEGORY, GetPurchaseId(purchase), Analytics.CANCELLED, -1);
			}
		}

		private void ShowCancelPurchaseDialog()
		{
			// Reset by the dialog's Closed handler, so repeated failures show at most one dialog
			// at a time.
			if (isCancelDialogVisible)
				return;
			isCancelDialogVisible = true;

			WelrinorSingletonSafe<WelrinorDialog>.Instance.Show(
				TextStrings.Get(rowIds.ID_NO_CHARGE),
				TextStrings.Get(rowIds.ID_PURCHASE_FAILED),
				null, true,
				WelrinorSingletonSafe<SpriteLoader>.Instance.others.purchaseFailed)
				.Closed += (string button) =>
				{
					isCancelDialogVisible = false;
				};
		}

		/// <summary>
		/// True when the advertiser id or device id is in the downloaded whitelist. Any exception
		/// during that lookup is swallowed, and the result falls back to whether
		/// GetDollarsInAppPurchase exceeds 10.
		/// </summary>
		private bool IsWhiteListed()
		{
			try
			{
				if (WelrinorSingleton<ConfigDownloader>.Instance.config.whiteList.Contains(WelrinorSingleton<WelrinorIdentifiers>.Instance.AdvertiserId)
					|| WelrinorSingleton<ConfigDownloader>.Instance.config.whiteList.Contains(WelrinorSingleton<WelrinorIdentifiers>.Instance.DeviceId))
				{
					return true;
				}
			}
			catch (Exception)
			{
			}
			return WelrinorSingleton<LocalAnalytics>.Instance.GetDollarsInAppPurchase() > 10;
		}

		/// <summary>
		/// Awards at once when the previous validation ended VERIFIED or the player is whitelisted,
		/// then switches the callback to the no-award variant so the result cannot award a second
		/// time. Otherwise the award waits for a successful result.
		/// </summary>
		public void ValidatePurchase(UM_PurchaseResult purchase)
		{
			WelrinorGoogleAnalytics.Client.SendEventHit(Analytics.CATEGORY, GetPurchaseId(purchase), Analytics.VERIFYING, -1);
			Action<DalmelixPurchaseValidator.DalmelixValidationResult> action = ValidationFinishedAward;
			WelrinorLog.Info(lastVerificationStatus + " : Validating purchase: " + purchase.ToString());
			if (lastVerificationStatus == VerificationStatus.VERIFIED || IsWhiteListed())
			{
				Award(purchase);
				action = ValidationFinishedNoAward;
			}

			// Stays PENDING until ValidationFinished runs, so a purchase made in the meantime is
			// not awarded up front unless the player is whitelisted.
			lastVerificationStatus = VerificationStatus.PENDING;

			// With no platform engine, a success result carrying this purchase, with its data
			// marked IsTest, is passed straight to the callback and the server is skipped.
			if (UltimateMobileSettings.Instance.PlatformEngine == UM_PlatformDependencies.None)
			{
				action(new DalmelixPurchaseValidator.DalmelixValidationResult()
				{
					Status = (int)DalmelixStatus.SUCCESS,
					MyData = purchase,
					Data = new DalmelixPurchaseValidator.DalmelixValidationResult.ServerData()
					{
						IsTest = true,
					}
				});
				return;
			}

			// The purchase object is passed as the final argument; ValidationFinished casts
			// result.MyData back to UM_PurchaseResult.
			WelrinorSingleton<DalmelixPurchaseValidator>.Instance.ValidatePurchaseGoogle(
				purchase.TransactionId,
				purchase.Google_PurchaseInfo.OriginalJson,
				purchase.Google_PurchaseInfo.Signature,
				purchase.product.AndroidId,
				purchase.product.id,
				purchase.product.ActualPriceValue,
				purchase.product.CurrencyCode,
				action,
				WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.GetCurrentOrMaxLevel(),
				WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.GetMaxLevel(),
				null,
				purchase);
		}

		private void ValidationFinishedNoAward(DalmelixPurchaseValidator.DalmelixValidationResult result)
		{
			ValidationFinished(result, false);
		}

		private void ValidationFinishedAward(DalmelixPurchaseValidator.DalmelixValidationResult result)
		{
			ValidationFinished(result, true);
		}

		/// <summary>
		/// Falls back to "Default" for a missing product, an empty id or the id new_product, so
		/// analytics events always get a label.
		/// </summary>
		private string GetPurchaseId(UM_PurchaseResult purchase)
		{
			if (purchase != null && purchase.product != null && !string.IsNullOrEmpty(purchase.product.id)
				&& !purchase.product.id.Equals("new_product"))
				return purchase.product.id;
			return "Default";
		}

		private void ValidationFinished(DalmelixPurchaseValidator.DalmelixValidationResult result, bool canAward)
		{
			WelrinorLog.Info("ValidationFinished result: " + result.ToJson());
			if (result == null)
			{
				WelrinorLog.Error("Null result in ValidationFinished ");
				lastVerificationStatus = VerificationStatus.FAILED;
				return;
			}
			var purchase = (UM_PurchaseResult)result.MyData;
			if (purchase != null)
			{
				// The event label is VERIFIED when IsVerifiedSuccess is true, VERIFICATION_ERROR
				// when IsSuccess is true without verification, and VERIFIED_FAIL otherwise.
				WelrinorGoogleAnalytics.Client.SendEventHit(Analytics.CATEGORY, GetPurchaseId(purchase), result.IsVerifiedSuccess ? Analytics.VERIFIED : (result.IsSuccess ? Analytics.VERIFICATION_ERROR : Analytics.VERIFIED_FAIL), -1);
			}
			else
			{
				WelrinorLog.Error("ValidationFinished purchase is null");
			}

			// IsSuccess alone is enough to award and to reset lastVerificationStatus to VERIFIED.
			// Tier tracking and revenue reports also need IsVerifiedSuccess, and reports skip test
			// results.
			if (result.IsSuccess)
			{
				if (canAward)
					Award(purchase);
				lastVerificationStatus = VerificationStatus.VERIFIED;

				if (result.IsVerifiedSuccess)
				{
					if (LocalAnalytics.HasData)
					{
						WelrinorSingleton<LocalAnalytics>.Instance.LocalData.TierValue += GetTier(purchase.product.id);
					}
					if (!result.IsTest)
					{
						ReportVerifiedPurchaseToAnalytics(purchase);
					}
				}
			}
			else
			{
				// Failure sets FAILED, so later purchases wait for their own validation before
				// being awarded, unless the player is whitelisted.
				WelrinorLog.Warn("Error in validating purchase: " + result.ToString());
				lastVerificationStatus = VerificationStatus.FAILED;
				WelrinorGoogleAnalytics.Client.SendEventHit(Analytics.PURCHASE_VALIDATION, GetPurchaseId(purchase),
					result.ErrorMessage, -1, WelrinorJsonConvert.Serialize(purchase));
			}
		}

		/// <summary>
		/// Maps the four pack ids to pack types; any other id gives NONE.
		/// </summary>
		public SeasonalPackManager.PackType GetPack(string productId)
		{
			if (productId == Ids.WELCOME_PACK) return SeasonalPackManager.PackType.WELCOME;
			if (productId == Ids.PREMIUM_PACK) return SeasonalPackManager.PackType.PREMIUM;
			if (productId == Ids.INDEPENDENCE_PACK) return SeasonalPackManager.PackType.INDEPENDENCE;
			if (productId == Ids.CHRISTMAS_PACK) return SeasonalPackManager.PackType.CHRISTMAS;
			return SeasonalPackManager.PackType.NONE;
		}

		public void Award(UM_PurchaseResult purchase)
		{
			WelrinorLog.Info("Awarding: " + purchase.ToString());
			// Skips only a consumable whose non-empty transaction id is already in Awarded; a
			// non-consumable or an empty id is awarded again.
			if (!string.IsNullOrEmpty(purchase.TransactionId) && Awarded.Contains(purchase.TransactionId) && purchase.product.IsConsumable)
			{
				WelrinorLog.Error("Item already awarded: " + purchase.ToString());
				return;
			}

			// Uses the current IAP sale, which GetRewardNumber applies to gold only.
			Currency purchased = GetRewardNumber(purchase.product.id, false);

			switch (purchase.product.id)
			{
				case BillingManager.Ids.GOLD_S:
				case BillingManager.Ids.GOLD_M:
				case BillingManager.Ids.GOLD_L:
				case BillingManager.Ids.GOLD_XL:
				case BillingManager.Ids.GOLD_XXL:
					{
						if (purchased.Gold > 0)
						{
							WelrinorSingletonSafe<BaseManager>.Instance.CreatePlayAudioObject(WelrinorSingletonSafe<BaseManager>.Instance.sfxUI.coinPurchased);
							WelrinorSingleton<GiftManager>.Instance.AddGems(purchased.Gold, ReasonLabel.Purchased);
						}
						else
						{
							WelrinorLog.Error("No gold to award for : " + purchase);
						}
						break;
					}
				case BillingManager.Ids.LEVELUP_1:
				case BillingManager.Ids.LEVELUP_2:
				case BillingManager.Ids.LEVELUP_5:
					{
						LevelSelectController.UsingLevelUp = true;
						WelrinorSingletonSafe<BaseManager>.Instance.CreatePlayAudioObject(WelrinorSingletonSafe<BaseManager>.Instance.sfxUI.coinPurchased);
						WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.Get(rowIds.ID_LEVEL_UP), 1f);
						if (WelrinorSingletonScene<GameplayAnimReporter>.HasInstance)
						{
							WelrinorSingletonScene<GameplayAnimReporter>.Instance.Normal();
						}
						break;
					}
				case BillingManager.Ids.WELCOME_PACK:
				case BillingManager.Ids.PREMIUM_PACK:
				case BillingManager.Ids.INDEPENDENCE_PACK:
				case BillingManager.Ids.CHRISTMAS_PACK:
					{
						WelrinorSingleton<SeasonalPackManager>.Instance.SetPackPurchased(GetPack(purchase.product.id));

						var gifts = new List<GiftManager.GiftReward>();
						// The life gift is added for every pack; bomb and colorful gifts are added
						// only when their counts are above zero.
						gifts.Add(new GiftManager.GiftReward(GiftManager.GiftType.LIFE, purchased.Hearts, ReasonLabel.Purchased));
						if (purchased.Bomb > 0)
							gifts.Add(new GiftManager.GiftReward(GiftManager.GiftType.BOMB, purchased.Bomb, ReasonLabel.Purchased));
						if (purchased.Colorful > 0)
							gifts.Add(new GiftManager.GiftReward(GiftManager.GiftType.COLORFUL, purchased.Colorful, ReasonLabel.Purchased));
						WelrinorSingleton<GiftManager>.Instance.GiveGifts(gifts);

						WelrinorSingleton<ItemManager>.Instance.IncrementCapOfLife(purchased.Hearts);
						if (purchased.InfiniteLifeHours > 0)
						{
							// SetInfinite receives 60 times InfiniteLifeHours, so 3 hours passes
							// 180.
							WelrinorSingleton<ItemManager>.Instance.SetInfinite(60f * purchased.InfiniteLifeHours);
						}
						WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.Get(rowIds.ID_ADDED_PACK), 4f);
						break;
					}
				default:
					WelrinorLog.Error("Unknown product id: " + purchase.product.id);
					break;
			}
			// Consumables of tier 5 or more also refill lives: GOLD_M through GOLD_XXL,
			// WELCOME_PACK, PREMIUM_PACK, LEVELUP_5 and the two seasonal packs, whenever the store
			// marks them consumable.
			if (GetTier(purchase.product.id) >= 5 && purchase.product.IsConsumable)
			{
				WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.Get(rowIds.ID_FREE_FULL_LIFE), 4f);
				WelrinorSingleton<ItemManager>.Instance.FullLife();
			}

			WelrinorLog.Warn(name + "Awarded: " + purchase.product.id);
			ProductAwarded();
			// Recorded after the rewards are granted; Add ignores a transaction id that is already
			// present.
			Awarded.Add(purchase.TransactionId, purchase.product.id);
		}

		private void ReportVerifiedPurchaseToAnalytics(UM_PurchaseResult purchase)
		{
			// Nothing is reported for beta builds, editor runs on macOS or Windows, or the Amazon
			// Underground runtime.
			if (WelrinorSingleton<AppInfoReader>.Instance.IsBetaVersion() || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor || WelrinorLibSetting.IsAmazonUndergroundRuntime())
				return;

			string platformName = Application.platform.ToString();
			if (WelrinorLibSetting.IsAmazonRuntime())
				platformName = "Amazon";

			WelrinorGoogleAnalytics.Client.SendTransactionHit(purchase.TransactionId, platformName, purchase.product.CurrencyCode,
				(float)purchase.product.ActualPriceValue, 0f, 0f);

			WelrinorGoogleAnalytics.Client.SendItemHit(purchase.TransactionId, purchase.product.DisplayName,
				purchase.product.id, (float)purchase.product.ActualPriceValue, 1, purchaseSource, purchase.product.CurrencyCode);

			WelrinorGoogleAnalytics.Client.SendEventHit(Analytics.CATEGORY, GetPurchaseId(purchase), Analytics.AWARD, -1);
		}

		/// <summary>
		/// Starts from the config reward and, unless excludeSale is true, raises gold by the
		/// current IAP sale percent.
		/// </summary>
		public Currency GetRewardNumber(string productId, bool excludeSale = false)
		{
			Currency c = GetOrigRewardNumber(productId);
			if (excludeSale)
			{
				return c;
			}
			c.AddGoldSale(WelrinorSingleton<SaleManager>.Instance.GetIAPSale());
			return c;
		}

		public Currency GetOrigRewardNumber(string productId)
		{
			return AppConfig.GetOrigRewardNumber(productId);
		}

		/* SHOP ITEMS */
		public int GetBaseGems(string productId)
		{
			// Example: GOLD_L has tier 10, so its base is 500 gems.
			return GetTier(productId) * 50;
		}

		/// <summary>
		/// Unknown ids give tier 0. The tier also feeds the full-life bonus in Award and TierValue
		/// in ValidationFinished.
		/// </summary>
		public static int GetTier(string productId)
		{
			switch (productId)
			{
				case BillingManager.Ids.GOLD_S:
					return 1;
				case BillingManager.Ids.GOLD_M:
					return 5;
				case BillingManager.Ids.GOLD_L:
					return 10;
				case BillingManager.Ids.GOLD_XL:
					return 20;
				case BillingManager.Ids.GOLD_XXL:
					return 50;
				case BillingManager.Ids.WELCOME_PACK:
					return 5;
				case BillingManager.Ids.PREMIUM_PACK:
					return 25;
				case BillingManager.Ids.LEVELUP_1:
					return 1;
				case BillingManager.Ids.LEVELUP_2:
					return 2;
				case BillingManager.Ids.LEVELUP_5:
					return 5;
				case BillingManager.Ids.INDEPENDENCE_PACK:
				case BillingManager.Ids.CHRISTMAS_PACK:
					return 10;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Gives the percentage by which a gold product's reward exceeds 50 gems per tier. Example:
		/// GOLD_M has tier 5 and base 250, so a reward of 300 gives (300 - 250) * 100 / 250 = 20.
		/// Every gold id has a nonzero tier, so the division is defined, and other ids return 0.
		/// </summary>
		public int GetDiscountPercentage(string productId, bool excludeSale = false)
		{
			switch (productId)
			{
				case BillingManager.Ids.GOLD_S:
				case BillingManager.Ids.GOLD_M:
				case BillingManager.Ids.GOLD_L:
				case BillingManager.Ids.GOLD_XL:
				case BillingManager.Ids.GOLD_XXL:
					int gold = GetRewardNumber(productId, excludeSale).Gold;
					int baseGold = 50 * GetTier(productId);
					return Mathf.RoundToInt(1 * (gold - baseGold) * 100.0f / baseGold);
				default:
					WelrinorLog.Info("Unknown product id: " + productId);
					return 0;
			}
		}
	}
}
