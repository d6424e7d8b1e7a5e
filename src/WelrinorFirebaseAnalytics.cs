/*
 * Static analytics facade with one method per event kind, from user properties and purchases to
 * boosts, currency, logins and errors. Every method here has an empty body, so calls record
 * nothing and return at once.
 */
using UnityEngine;

public class WelrinorFirebaseAnalytics
{
    /// <summary>
    /// WelrinorFirebaseManager calls this with keys such as adv_id, device_id and game_language,
    /// only when a value changes.
    /// </summary>
    public static void SetUserProperty(string name, string value)
    {
    }

    public static void SendNotificationHit(string title, string description)
    {
    }

    /// <summary>
    /// transactionId, error and purchaseObj are optional and default to null.
    /// </summary>
    public static void SendPurchaseHit(string action, string sku, string transactionId = null, string error = null, string purchaseObj = null)
    {
    }

    public static void SendLevelMonitorHit(int levelNum, int balls, int score, string resultValue)
    {
    }

    public static void SendButtonHit(string buttonName, string buttonCategory = null)
    {

    }

    public static void SendBoostAddedHit(BoostType boost, string source, int num)
    {
    }

    public static void SendBoostSpendHit(BoostType boost, string source)
    {
    }

    public static void SendCurrencyAddedHit(int num, string source)
    {
    }

    public static void SendCurrencySpendHit(int num, string source)
    {
    }

    public static void SendLoginHit(string platform)
    {
    }

    public static void SendCloudAPIError(string apiPath, string requestJson, string error)
    {
    }

    public static void SendLambdaError(string functionName, string request, string error)
    {
    }

    public static void SendSystemInfo()
    {
    }

    public static void SendErrorHit(string logString, string stackTrace, LogType type)
    {
    }

    public static void SendAdminGiftHit(AdminGift gift)
    {
    }
}
