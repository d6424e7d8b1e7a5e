/*
 * Footer text that shows a prompt to enable in-app purchases while the purchase client is
 * disconnected. Otherwise it shows the largest active in-app bonus sale with its remaining time,
 * refreshed on every update.
 */
using Welrinor;

public class SaleFooter : WelrinorUpdater
{
    private WelrinorText saleFooterText;
    DailySale.SaleInfo topSale;

    private const string format = "+{0}% {1} {2}";

    public static string GetInAppSaleMessage(DailySale.SaleInfo sale)
    {
        // Example: an active 9 percent sale gives "+9% " followed by the localized footer label
        // and the formatted time remaining. No sale, or one that has ended, gives the plain buy
        // text.
        if (sale != null && sale.IsActive())
        {
            return string.Format(format, sale.sale, TextStrings.Get(Google2u.Localization.rowIds.ID_SALE_FOOTER), WelrinorExtensions.ToWelrinorString(sale.TimeRemaining()));
        }
        return TextStrings.Get(Google2u.Localization.rowIds.ID_BUY_BIG);
    }

    void Awake()
    {
        saleFooterText = GetComponentInChildren<WelrinorText>();
    }

    private void OnEnable()
    {
        base.OnEnable();
        // The sale is picked once per enable. If it ends while the footer is enabled, IsActive
        // turns false and the text falls back to the buy message.
        topSale = DailySale.GetLargestSale(DailySale.SaleInfo.Type.IN_APP_BONUS);
    }

    protected override void WelrinorUpdate()
    {
        base.WelrinorUpdate();
        if (!UM_InAppPurchaseManager.Client.IsConnected)
        {
            saleFooterText.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_ENABLE_IAP));
        }
        else
        {
            saleFooterText.Set(GetInAppSaleMessage(topSale));
        }
    }
}
