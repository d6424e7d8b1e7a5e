/*
 * On click, this opens a feedback mail through the share utility. The body is a run of leading
 * line breaks, a header line, and the device data serialized as indented JSON and then encrypted.
 * Before sending, a rate-limited event decides whether the analytics cache is deleted, so the
 * deletion happens at most once per cooldown window. GetBodyNew builds the body and calls
 * GetHeader. The nested MyDeviceData gathers purchase, device, local-analytics, store and billing
 * data in its constructor, so the serializer only reads its properties.
 */
using System.Text;
using Welrinor;
using Newtonsoft.Json;
using UnityEngine;

public class ContactUsButton : WelrinorButtonInteractable
{
    /// <summary>
    /// HTML line break, used as the newline throughout the mail body.
    /// </summary>
    public const string NL = "<br/>";
    private const string CONTACT_US_CLEAR_CACHE_EVENT = "ContactUsClearCache";
    /// <summary>
    /// Cooldown handed to the event manager each time the cache-clear event is re-armed.
    /// </summary>
    private const int CONTACT_US_CLEAR_CACHE_TIME = 180;

    protected override void OnClick()
    {
        base.OnClick();

        //delete cache
        if (WelrinorEventManager.Instance.IsReady(ContactUsButton.CONTACT_US_CLEAR_CACHE_EVENT, true))
        {
            WelrinorEventManager.Instance.ResetRegisterEvent(ContactUsButton.CONTACT_US_CLEAR_CACHE_EVENT, ContactUsButton.CONTACT_US_CLEAR_CACHE_TIME);
            WelrinorGoogleAnalytics.Instance.DeleteCache();
        }

        // Send contact us mail.
        UM_ShareUtility.SendMail("Beach Pop Feedback ", GetBodyNew(), "feedback@gamestudio.example");
    }

    /// <summary>
    /// Builds "[prefix spend] platform : language". For example, a beta build with a spend of 12
    /// gives "[Beta: 12] IPhonePlayer : English". With no beta and no spend the brackets stay
    /// empty: "[] Android : English".
    /// </summary>
    private string GetHeader()
    {
        // show money that user paid, easier help
        string money = string.Empty;
        // Spend is shown only when it is positive. Zero or less leaves its slot empty.
        if (LocalAnalytics.Instance.GetDollarsInAppPurchase() > 0)
        {
            money = LocalAnalytics.Instance.GetDollarsInAppPurchase().ToString();
        }

        string iap = string.Empty;

        // iOS testing
        if (Application.platform == RuntimePlatform.IPhonePlayer && IOSNativeUtility.IsRunningTestFlightBeta)
        {
            iap = "Beta: ";
        }

        // android testing
        string platform = Application.platform.ToString();
        // A store runtime check overrides the platform enum name. The more specific check runs
        // second, so its name wins when both are true.
        if (WelrinorLibSetting.IsAmazonRuntime())
        {
            platform = "Amazon";

            if (WelrinorLibSetting.IsAmazonUndergroundRuntime())
            {
                platform = "AmazonUnderground";
            }
        }

        return string.Format("[{0}{1}] {2} : {3}", iap, money, platform, Application.systemLanguage);
    }

    private string GetBodyNew()
    {
        var sb = new StringBuilder();
        // Twenty-five leading breaks push the header and the data well down, leaving empty space
        // at the top of the mail.
        for (int i = 0; i < 25; i++)
            sb.Append(NL);

        sb.Append("------------------------------------------------------------------------------------");
        sb.Append("------------------------------------------");
        sb.Append(GetHeader());
        sb.Append("------------------------------------------");
        sb.Append(NL);

        // Null members are dropped before encryption, so the mail carries encrypted text rather
        // than readable JSON.
        sb.Append(WelrinorCrypter.Encrypt(WelrinorJsonConvert.SerializeObjectIgnoreNull(new MyDeviceData(), Formatting.Indented), string.Empty));
        sb.Append(NL);

        sb.Append("------------------------------------------------------------------------------------");
        sb.Append(NL);
        sb.Append(NL);

        return sb.ToString();
    }

    /// <summary>
    /// A snapshot taken at construction. Every property has a private setter, so only the
    /// constructor fills it.
    /// </summary>
    public class MyDeviceData
    {
        public MyDeviceData()
        {
            tier = LocalAnalytics.Instance.GetDollarsInAppPurchase();
            device = new Welrinor.Dalmelix.API.RegisterDeviceRequest();
            device.Initialize();
            data = LocalAnalytics.Instance.LocalData;
            gameStore = new GameStoreData();
            gameStore.Initialize();

            // Without a billing manager instance, both history properties stay null and are left
            // out by the null-ignoring serializer.
            if (BillingManager.HasInstance)
            {
                purchasedIds = BillingManager.Instance.Purchased;
                awardedIds = BillingManager.Instance.Awarded;
            }
        }

        public long tier
        {
            get;
            private set;
        }

        public Welrinor.Dalmelix.API.RegisterDeviceRequest device
        {
            get;
            private set;
        }

        public LocalAnalytics.Data data
        {
            get;
            private set;
        }

        public GameStoreData gameStore
        {
            get;
            private set;
        }

        public BillingManager.TransactionHistory purchasedIds
        {
            get;
            private set;
        }

        public BillingManager.TransactionHistory awardedIds
        {
            get;
            private set;
        }
    }


}
