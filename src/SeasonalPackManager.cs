/*
 * Stores seasonal pack purchases as booleans in ObscuredPrefs, one key per pack type, and reports
 * the Christmas sale countdown. GetSaleTimeRemaining returns text only for the Christmas pack
 * while IsChristmas is true, and an empty string otherwise.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Welrinor;
using System;

public class SeasonalPackManager : WelrinorSingleton<SeasonalPackManager>
{
    private const int JAN_LAST_DATE = 5;

    public enum PackType
    {
        NONE = 0,
        WELCOME = 1,
        PREMIUM,
        INDEPENDENCE,
        CHRISTMAS,
    }

    public bool IsChristmas
    {
        get
        {
            return IsChristmasFunc();
        }
    }
    bool IsChristmasFunc()
    {
        return false;
    }

    public TimeSpan GetChristmasSaleTimeRemaining()
    {
        // The sale ends on day JAN_LAST_DATE of January in local time. In January the current year
        // is used and in any other month the next year, so on the third of January two days
        // remain; from the fifth onward the span is zero or negative.
        var year = DateTime.Now.Month == 1 ? DateTime.Now.Year : DateTime.Now.Year + 1;
        var saleEndTime = new DateTime(year, 1, JAN_LAST_DATE);
        var timeLeft = saleEndTime - DateTime.Now;
        return timeLeft;
    }

    public bool IsIndependence
    {
        get
        {
            return false;
        }
    }

    public string GetSaleTimeRemaining(PackType pack)
    {
        if (IsChristmas && pack==PackType.CHRISTMAS) return GetChristmasSaleTimeRemaining().ToWelrinorString();
        return string.Empty;
    }

    public bool IsPackPurchased(PackType pack)
    {
        return ObscuredPrefs.GetBool(GetPPKey(pack), false);
    }

    public void SetPackPurchased(PackType pack)
    {
        ObscuredPrefs.SetBool(GetPPKey(pack), true);
    }

    private string GetPPKey(PackType pack)
    {
        switch (pack)
        {
            case PackType.WELCOME: return "WelcomePurchased";
            case PackType.PREMIUM: return "PremiumPurchased";
            case PackType.INDEPENDENCE: return "IndependencePurchased";
            case PackType.CHRISTMAS: return "ChristmasPurchased";
            // NONE and any unlisted value log an error and share one fallback key.
            default: WelrinorLog.Error("SeasonalPackManager.GetPPKey : Unknown pack: " + pack); return "PackPurchased";
        }
    }
}
