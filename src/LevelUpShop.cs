/*
 * When enabled, sets the shop item's product from purchase history: LevelUp1 when nothing has been
 * spent, LevelUp2 for up to 10 dollars and LevelUp5 above that.
 */
using Welrinor;

public class LevelUpShop : InAppItem
{

    void OnEnable()
    {
        base.OnEnable();
        string skuId = "LevelUp1";
        if (LocalAnalytics.Instance.GetDollarsInAppPurchase() == 0)
        {
            skuId = "LevelUp1";
        }
        else if (LocalAnalytics.Instance.GetDollarsInAppPurchase() <= 10)
        {
            skuId = "LevelUp2";
        }
        else
        {
            skuId = "LevelUp5";
        }
        this.SetBillingId(skuId);
    }
}
