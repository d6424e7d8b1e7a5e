/*
 * Builds and shows purchase dialogs for in-app products identified by sku strings, after checking
 * that the device is online and that the billing client is connected. BuyItem is the entry point.
 * It runs ShowEnableBilling, which falls back to ShowEnableInternet, then looks up the product and
 * fills title, description, icon and bonus from the per-sku switch helpers. It then picks either a
 * pack-style or a plain buy dialog. The GetProbable methods choose a sku to offer from the
 * player's recorded in-app spend, unlock state and seasonal pack state. When stopTime is set, game
 * time is paused while a dialog is open and restarted by that dialog's close callback.
 */
using System.Collections.Generic;
using UnityEngine;

using Welrinor;

public class BuyDialog : WelrinorSingleton<BuyDialog>
{
    static Dictionary<string, int> bonusGemDictionary2x = new Dictionary<string, int>()
    {
        {"GemSmall", 4000},
        {"GemMedium", 9000},
        {"GemLarge", 20000},
        {"GemExtraLarge", 45000},
        {"GemExtraExtraLarge", 120000}
    };
    
    static Dictionary<string, int> bonusGemDictionary2xHalf = new Dictionary<string, int>()
    {
        {"GemSmall", 6000},
        {"GemMedium", 13500},
        {"GemLarge", 30000},
        {"GemExtraLarge", 67500},
        {"GemExtraExtraLarge", 180000}
    };

    static Dictionary<string, int> bonusGemDictionaryIndependece = new Dictionary<string, int>()
    {
        {"GemSmall", 1000},
        {"GemMedium", 2500},
        {"GemLarge", 7000},
        {"GemExtraLarge", 20000},
        {"GemExtraExtraLarge", 65000}
    };

    /// <summary>
    /// Returns true when it has just shown the no-internet dialog, so callers read true as "a
    /// dialog is already up, stop here"; returns false when the device is reachable, and then shows
    /// nothing.
    /// </summary>
    public bool ShowEnableInternet()
    {
        if (WelrinorReachability.Instance.IsOffline)
        {
            WelrinorDialog.Instance.Show(TextStrings.Get(Google2u.Localization.rowIds.ID_NO_INTERNET), "Beach Pop", null, true, null, TweenMe.ShowEffect.Scale0to1);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns true whenever the billing client is not connected, whether it showed the no-internet
    /// dialog or the enable-billing dialog; false means billing is ready. In the offline branch
    /// time is not paused even with stopTime set, because the method returns before reaching
    /// StopTime.
    /// </summary>
    public bool ShowEnableBilling(bool stopTime = false)
    {
        if (!UM_InAppPurchaseManager.Client.IsConnected)
        {
            if (ShowEnableInternet())
                return true;

            if (stopTime)
                TimeScalor.Instance.StopTime();

            string title = TextStrings.Get(Google2u.Localization.rowIds.ID_ENABLE_IAP);
            string message = TextStrings.Get(Google2u.Localization.rowIds.ID_ENABLE_BILLING);

            // On close, whatever button was pressed, time is restarted to match the pause above
            // and billing initialization is attempted again, so a later BuyItem call may find the
            // client connected.
            WelrinorDialog.Instance.Show(message, title, null, true, null, TweenMe.ShowEffect.Scale0to1).Closed += (string buttonText) =>
            {
                if(stopTime)
                    TimeScalor.Instance.StartTime();
                
                BillingManager.Instance.Initialize();
            };

            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns null when billing is unavailable or the sku is unknown to the purchase manager,
    /// otherwise the open dialog, so callers using the result must handle null. A null or empty
    /// title or message is replaced by the sku's localized default. Example: BuyItem("GemLarge")
    /// with billing connected pauses time and shows the plain buy dialog with the large gold icon,
    /// labelled with the product's localized price. It purchases only if that price button closes
    /// the dialog.
    /// </summary>
    public IWelrinorDialog BuyItem(string itemSku, string title = null, string message = null, bool stopTime = true, string source = "", WelrinorPivot pivot = WelrinorPivot.None, bool isLevelUp = false)
    {
        bool showingConnectInternet = ShowEnableBilling(stopTime);
        if (showingConnectInternet)
        {
            return null;
        }

        UM_InAppProduct item = UM_InAppPurchaseManager.GetProductById(itemSku);
        if (item == null)
        {
            WelrinorLog.Error(gameObject.name + " : Invalid sku:" + itemSku);
            return null;
        }

        if (string.IsNullOrEmpty(title))
        {
            title = GetItemTitle(itemSku);
        }

        if (string.IsNullOrEmpty(message))
        {
            message = GetItemDescription(itemSku);
        }

        // The localized price string is both the buy button's label and the value the close
        // callback compares against the pressed button to decide whether to purchase.
        string buyText = item.LocalizedPrice;

        if (stopTime)
            TimeScalor.Instance.StopTime();

        IWelrinorDialog dialog = null;
        // These four skus are the bundle packs; they get the themed pack dialog, whose theme comes
        // from GetTheme.
        if (itemSku == "WelcomePack" || itemSku == "PremiumPack" || itemSku == "IndependencePack" || itemSku == "ChristmasPack")
        {
            dialog = WelrinorDialog.Instance.ShowBuyPack(GetTheme(itemSku), GetItemIcon(itemSku), message, BillingManager.Instance.GetRewardNumber(itemSku),
                 title, buyText,pivot);
        }
        else
        {
            bool showBonus = itemSku != "LevelUp1" && itemSku != "LevelUp2" && itemSku != "LevelUp5";
            int bonuscoin = GetBonusCoin(itemSku);
            // The bonus line is shown only when GetBonusCoin reports a positive difference, which
            // can only happen for the five gem skus; every other sku yields 0.
            showBonus = bonuscoin > 0;
            dialog = WelrinorDialog.Instance.ShowBuy(GetItemIcon(itemSku), title, message, buyText, BillingManager.Instance.GetRewardNumber(itemSku),
                bonuscoin.ToString(), showBonus, pivot, isLevelUp ? null : "free treasure");
        }

        // The handler runs on every close; the time restart mirrors the StopTime above, so both
        // must stay under the same stopTime condition.
        dialog.SubscribeClosed((string buttonText) =>
            {
                // only buy if clicking on buyText
                if(!string.IsNullOrEmpty(buttonText) && buttonText.Equals(buyText))
                {
                    // The source is prefixed with "BuyDialog.", so a call with source "MapAdPopup"
                    // is recorded as "BuyDialog.MapAdPopup".
                    BillingManager.Instance.Purchase(item.id, "BuyDialog." + source);
                }

                if (stopTime)
                    TimeScalor.Instance.StartTime();
            });

        return dialog;
    }

    /// <summary>
    /// Maps a pack sku to its seasonal theme; any other sku, including gem or level-up skus, falls
    /// back to WELCOME.
    /// </summary>
    SeasonalPackManager.PackType GetTheme(string itemSku)
    {
        if (itemSku == "PremiumPack")
        {
            return SeasonalPackManager.PackType.PREMIUM;
        }
        else if (itemSku == "WelcomePack")
        {
            return SeasonalPackManager.PackType.WELCOME;
        }
        else if (itemSku == "IndependencePack")
        {
            return SeasonalPackManager.PackType.INDEPENDENCE;
        }
        else if (itemSku == "ChristmasPack")
        {
            return SeasonalPackManager.PackType.CHRISTMAS;
        }

        return SeasonalPackManager.PackType.WELCOME;
    }

    /// <summary>
    /// Picks a level-up tier from total recorded in-app spend: up to 5 gives LevelUp1, above 5 up
    /// to 25 gives LevelUp2, above 25 gives LevelUp5. Example: a spend of 10 fails the first test,
    /// passes the second and returns LevelUp2.
    /// </summary>
    public string GetProbableLevelUpSku()
    {
        string sku = "LevelUp1";
        if (LocalAnalytics.Instance.GetDollarsInAppPurchase() <= 5)
        {
            sku = "LevelUp1";
        }
        else if (LocalAnalytics.Instance.GetDollarsInAppPurchase() <= 25)
        {
            sku = "LevelUp2";
        }
        else
        {
            sku = "LevelUp5";
        }

        return sku;
    }

    /// <summary>
    /// Offers bigger gem packs to players who have spent more. At 20 or more it flips a coin
    /// between the two largest; from 6 up to under 20 it flips between GemLarge and GemExtraLarge;
    /// below 6 it always returns GemMedium. Example: a spend of exactly 6 lands in the middle band.
    /// </summary>
    public string GetProbableGoldSku()
    {
        if (LocalAnalytics.Instance.GetDollarsInAppPurchase() >= 20)
        {
            return WelrinorRandom.getRandomBool() ? "GemExtraExtraLarge" : "GemExtraLarge";
        }
        else if (LocalAnalytics.Instance.GetDollarsInAppPurchase() >= 6)
        {
            return WelrinorRandom.getRandomBool() ? "GemLarge" : "GemExtraLarge";
        }
        else
        {
            return "GemMedium";
        }
    }

    /// <summary>
    /// Builds a candidate list and picks one entry. Packs are candidates only once both the Bomb
    /// and Magic boosts are unlocked. WelcomePack is added via AddN with a count of 5 until it is
    /// bought, then PremiumPack takes its place. Christmas or Independence packs are added with a
    /// count of 10 while that season is active and its pack is unbought. The three largest gem skus
    /// are always added once each, so the list is never empty.
    /// </summary>
    public string GetProbableProductSku()
    {
        List<string> skus = new List<string>();
        if (UnlockManager.Instance.IsUnlocked(BoostType.Bomb) && UnlockManager.Instance.IsUnlocked(BoostType.Magic))
        {
            if (!SeasonalPackManager.Instance.IsPackPurchased(SeasonalPackManager.PackType.WELCOME))
            {
                skus.AddN("WelcomePack", 5);
            }
            else
            {
                skus.AddN("PremiumPack", 5);
            }

            if (SeasonalPackManager.HasInstance && SeasonalPackManager.Instance.IsChristmas &&
                !SeasonalPackManager.Instance.IsPackPurchased(SeasonalPackManager.PackType.CHRISTMAS))
            {
                skus.AddN("ChristmasPack", 10);
            }

            if (SeasonalPackManager.HasInstance && SeasonalPackManager.Instance.IsIndependence &&
                !SeasonalPackManager.Instance.IsPackPurchased(SeasonalPackManager.PackType.INDEPENDENCE))
            {
                skus.AddN("IndependencePack", 10);
            }
        }

        skus.Add("GemExtraExtraLarge");
        skus.Add("GemExtraLarge");
        skus.Add("GemLarge");

        return WelrinorRandom.pickRandom(skus);
    }

    /// <summary>
    /// Unknown skus log an error and return null, which the buy dialogs then receive as their icon.
    /// </summary>
    public Sprite GetItemIcon(string sku)
    {
        switch (sku)
        {
            case "GemSmall":
                return WelrinorSingletonSafe<SpriteLoader>.Instance.inAppItems.goldSmall;
            case "GemMedium":
                return WelrinorSingletonSafe<SpriteLoader>.Instance.inAppItems.goldMedium;
            case "GemLarge":
                return WelrinorSingletonSafe<SpriteLoader>.Instance.inAppItems.goldLarge;
            case "GemExtraLarge":
                return WelrinorSingletonSafe<SpriteLoader>.Instance.inAppItems.goldExtraLarge;
            case "GemExtraExtraLarge":
                return WelrinorSingletonSafe<SpriteLoader>.Instance.inAppItems.goldExtraExtraLarge;
            case "LevelUp1":
            case "LevelUp2":
            case "LevelUp5":
                return WelrinorSingletonSafe<SpriteLoader>.Instance.GetLevelUpIcon();

            case "WelcomePack":
                return WelrinorSingletonSafe<SpriteLoader>.Instance.packSprites.welcome;

            case "PremiumPack":
                return WelrinorSingletonSafe<SpriteLoader>.Instance.packSprites.premium;

            case "IndependencePack":
                return WelrinorSingletonSafe<SpriteLoader>.Instance.packSprites.independence;

            case "ChristmasPack":
                return WelrinorSingletonSafe<SpriteLoader>.Instance.packSprites.christmas;
        }

        WelrinorLog.Error(sku + " has no Icon in Buydialog.GetItemIcon");
        return null;
    }

    /// <summary>
    /// All five gem skus share one generic gold title. Unknown skus log an error and return an
    /// empty string, which BuyItem uses as the title as-is.
    /// </summary>
    public string GetItemTitle(string sku)
    {
        switch (sku)
        {
            case "GemSmall":
            case "GemMedium":
            case "GemLarge":
            case "GemExtraExtraLarge":
            case "GemExtraLarge":
                return TextStrings.Get(Google2u.Localization.rowIds.ID_GOLD);
            case "WelcomePack":
                return TextStrings.Get(Google2u.Localization.rowIds.ID_WELCOME_PACK);
            case "PremiumPack":
                return TextStrings.Get(Google2u.Localization.rowIds.ID_PREMIUM_PACK);
            case "IndependencePack":
                return TextStrings.Get(Google2u.Localization.rowIds.ID_INDEPENDENCE_PACK);
            case "ChristmasPack":
                return TextStrings.Get(Google2u.Localization.rowIds.ID_CHRISTMAS_PACK);
            case "LevelUp1":
            case "LevelUp2":
            case "LevelUp5":
                return TextStrings.Get(Google2u.Localization.rowIds.ID_LEVEL_UP);
        }
        WelrinorLog.Error(sku + " has no title in Buydialog.GetItemTitle");
        return string.Empty;
    }

    /// <summary>
    /// Gem descriptions are formatted with the base gem count from BillingManager, without the
    /// bonus; GetBonusCoin reports the bonus separately.
    /// </summary>
    public string GetItemDescription(string sku)
    {
        switch (sku)
        {
            case "GemSmall":
            case "GemMedium":
            case "GemLarge":
            case "GemExtraLarge":
            case "GemExtraExtraLarge":
                int gems = BillingManager.Instance.GetBaseGems(sku);
                return TextStrings.GetFmt(Google2u.Localization.rowIds.ID_GET_GOLD, gems);
            case "WelcomePack":
                return TextStrings.Get(Google2u.Localization.rowIds.ID_WELCOME_PACK_DESC);
            case "PremiumPack":
                return TextStrings.Get(Google2u.Localization.rowIds.ID_PREMIUM_PACK_DESC);
            case "IndependencePack":
                return TextStrings.Get(Google2u.Localization.rowIds.ID_INDEPENDENCE_PACK_DESC);
            case "ChristmasPack":
                return TextStrings.Get(Google2u.Localization.rowIds.ID_CHRISTMAS_PACK_DESC);
            case "LevelUp1":
            case "LevelUp2":
            case "LevelUp5":
                return TextStrings.Get(Google2u.Localization.rowIds.ID_LEVEL_UP_DESCRIPTION);
        }
        WelrinorLog.Error(sku + " has no description in Buydialog.GetItemDescription");
        return string.Empty;
    }

    /// <summary>
    /// The bonus is the reward's Gold minus the base gem count, computed only for gem skus; others
    /// return 0. Example: if the GemLarge reward has Gold 1200 and its base is 1000, the bonus is
    /// 200. A reward at or below base gives 0 or a negative number, and BuyItem then hides the
    /// bonus line.
    /// </summary>
    public int GetBonusCoin(string sku)
    {
        int bonusCoin = 0;
        BillingManager.Currency rewardNumber = BillingManager.Instance.GetRewardNumber(sku);
        switch (sku)
        {
            case "GemSmall":
            case "GemMedium":
            case "GemLarge":
            case "GemExtraLarge":
            case "GemExtraExtraLarge":
                int baseGems = BillingManager.Instance.GetBaseGems(sku);
                bonusCoin = rewardNumber.Gold - baseGems;
                break;
        }

        return bonusCoin;
    }
}
