/*
 * A shop button for one in-app product: it shows the product's icon, price and gold amount, and it
 * starts a purchase when clicked. Refresh first sets a localized buy label, then replaces it with
 * the store's localized price if the purchase client is connected. Refresh runs when the product
 * id is set, when the button is enabled and when the billing service connects. One real-time
 * second after each refresh, ShowIAPSale checks for an IAP sale and, if one is active, shows the
 * original gold in a separate label and counts the displayed gold up to the sale amount.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Welrinor;
using TMPro;

[RequireComponent(typeof(Button))]
public class InAppItem : WelrinorButtonInteractable
{
    public string productId;
    public TextMeshProUGUI price;
    public TextMeshProUGUI count;
    public TextMeshProUGUI preSaleCount;
    public Image icon;
    public SaleItem hangerDiscount;

    void Awake()
    {
        base.Awake();
        time = 7;
    }

    public void SetBillingId(string id)
    {
        this.productId = id;
        Refresh();
    }

    protected void OnEnable()
    {
        base.OnEnable();
        // Removing the handler before adding it keeps a single subscription even if OnEnable runs
        // again without OnDisable, so each connection triggers only one Refresh.
        UM_InAppPurchaseManager.Client.OnServiceConnected -= BillingInited;
        UM_InAppPurchaseManager.Client.OnServiceConnected += BillingInited;

        Refresh();
        hangerDiscount.gameObject.SetActive(false);
    }

    void OnDisable()
    {
        base.OnDisable();
        UM_InAppPurchaseManager.Client.OnServiceConnected -= BillingInited;
    }

    void BillingInited(UM_BillingConnectionResult res)
    {
        Refresh();
    }

    protected override void OnClick()
    {
        base.OnClick();
        WelrinorLog.Info("Buying item: " + productId);

        // The purchase is sent only when ShowEnableBilling returns false, and a true result ends
        // the click without buying. The source tag is "Shop" unless ShopUI supplies a non-empty
        // one.
        if (!WelrinorSingleton<BuyDialog>.Instance.ShowEnableBilling())
        {
            var source = "Shop";
            if (!string.IsNullOrEmpty(WelrinorSingletonSafe<ShopUI>.Instance.ShopSource))
            {
                source = WelrinorSingletonSafe<ShopUI>.Instance.ShopSource;
            }
            WelrinorSingleton<BillingManager>.Instance.Purchase(productId, source);
        }
    }

    void Refresh()
    {
        preSaleCount.transform.parent.gameObject.SetActive(false);
        price.text = TextStrings.Get(Google2u.Localization.rowIds.ID_BUY);
        icon.sprite = WelrinorSingleton<BuyDialog>.Instance.GetItemIcon(productId);

        if (UM_InAppPurchaseManager.Client.IsConnected)
        {
            var product = UM_InAppPurchaseManager.GetProductById(productId);
            if (product != null && !string.IsNullOrEmpty(product.LocalizedPrice))
            {
                price.text = product.LocalizedPrice;
            }
        }

        if (WelrinorSingleton<BillingManager>.HasInstance && count != null)
        {
            count.text = WelrinorSingleton<BillingManager>.Instance.GetOrigRewardNumber(productId).Gold.ToString();
        }

        // Every Refresh queues its own delayed ShowIAPSale, so several refreshes in quick
        // succession each start a separate count-up.
        if (gameObject != null)
            LeanTween.delayedCall(gameObject, 1f, ShowIAPSale).setUseEstimatedTime(true);
    }

    void ActivateHangers()
    {
        if (hangerDiscount != null)
            hangerDiscount.SetSale(WelrinorSingleton<BillingManager>.Instance.GetDiscountPercentage(productId));
    }

    public void ShowIAPSale()
    {
        if (WelrinorSingleton<SaleManager>.HasInstance && WelrinorSingleton<SaleManager>.Instance.GetIAPSale() > 0)
        {
            if (!WelrinorSingleton<BillingManager>.HasInstance)
            {
                return;
            }

            if (hangerDiscount != null)
                hangerDiscount.SetSale(WelrinorSingleton<BillingManager>.Instance.GetDiscountPercentage(productId, false));

            // The sale amount comes from GetRewardNumber and the pre-sale amount from
            // GetOrigRewardNumber. These give the end and start values of the count-up below.
            int coinAmt = WelrinorSingleton<BillingManager>.Instance.GetRewardNumber(productId, false).Gold;
            int origCoin = WelrinorSingleton<BillingManager>.Instance.GetOrigRewardNumber(productId).Gold;
            preSaleCount.text = origCoin.ToString();
            preSaleCount.transform.parent.gameObject.SetActive(true);

            // The count-up lasts one second per 100 gold of bonus, clamped to between 1.5 and 4 s.
            // For example, a 250-gold bonus gives 2.5 s, 50 gives 1.5 s and 1000 gives 4 s.
            float timeLen = Mathf.Min(4f, Mathf.Max(1.5f, ((coinAmt - origCoin) / 100f)));

            LeanTween.value(gameObject, (float val)=>{
                count.text = ((int)val).ToString();
            }, origCoin, coinAmt, timeLen).setUseEstimatedTime(true);
        }
    }
}
