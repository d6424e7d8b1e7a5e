/*
 * Map button that advertises an in-app product. OnEnable locks it until level 11 is unlocked,
 * unless test mode is on: the lock material goes on all its images, the footer is hidden and the
 * button is disabled. When unlocked, Set runs 0.2 seconds later and chooses a product if none is
 * assigned. It plays the spawner effect if the product differs from the one InMemoryMap remembers
 * for this object's name, then shows the product's icon and either a sale countdown or a random
 * promo label. OnClick sends an analytics event and starts the purchase through BuyDialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Google2u;
using Welrinor;

using UnityEngine;
using UnityEngine.UI;

public class IAPProductAdButton : CancelAutoPlayButton
{

    public string productToShow;
    public Image img;
    public PrefabSpawner spawner;
    public WelrinorText remainingTime;


    [SerializeField]
    private Material unlockMaterial;
    [SerializeField]
    private Material lockMaterial;
    [SerializeField]
    private GameObject footer;

    void Awake()
    {
        base.Awake();

        if(img == null)
        {
            img = GetComponent<Image>();
        }
        if(spawner == null)
        {
            spawner = GetComponentInChildren<PrefabSpawner>();
        }
        time = 3;

    }

    void OnEnable()
    {
        base.OnEnable();

        // disable ads unless level is bigger than 10
        bool isLocked = !AppConfig.TEST && WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked < 11;
        // Passing true makes GetComponentsInChildren include inactive children. The null check in
        // the lambda skips a missing Image on this object.
        List<Image> mats = new List<Image>(this.GetComponentsInChildren<Image>(true));
        mats.Add(GetComponent<Image>());
        mats.ForEach(x => { if (x != null) { x.material = isLocked ? lockMaterial : unlockMaterial; } });

        footer.SetActive(!isLocked);
        button.enabled = !isLocked;


        if (!isLocked)
        {
            // The delayed call is tied to this game object, so LeanTween.cancel in OnDestroy drops
            // it if the object goes away first.
            LeanTween.delayedCall(this.gameObject, 0.2f, () =>
            {
                Set();
            }
            );
        }

    }

    void OnDisable()
    {
        base.OnDisable();
    }

    void OnDestroy()
    {
        LeanTween.cancel(this.gameObject);
    }

    void Set()
    {

        if (string.IsNullOrEmpty(productToShow))
        {
            productToShow = WelrinorSingleton<BuyDialog>.Instance.GetProbableProductSku();
        }

        // The key is the object's name, so the spawner fires only when this button's product
        // changes within the session, such as its first showing or a new probable SKU, not on
        // every re-enable.
        if (WelrinorSingleton<InMemoryMap>.Instance.Get<String>(gameObject.name) != productToShow)
        {
            if (spawner != null)
            {
                spawner.Spawn();
            }
            WelrinorSingleton<InMemoryMap>.Instance.Set(gameObject.name, productToShow);
        }


        if (img != null)
        {
            img.sprite = WelrinorSingleton<BuyDialog>.Instance.GetItemIcon(productToShow);
        }

        if (remainingTime != null)
        {

            string saleText = WelrinorSingleton<SeasonalPackManager>.Instance.GetSaleTimeRemaining(WelrinorSingleton<BillingManager>.Instance.GetPack(productToShow));

            // When no sale text comes back, one of the five localized labels below is chosen at
            // random instead.
            if (string.IsNullOrEmpty(saleText))
            {
                saleText = TextStrings.Get(WelrinorRandom.pickRandom(
                                                            Localization.rowIds.ID_GOLD,
                                                            Localization.rowIds.ID_GIFT,
                                                            Localization.rowIds.ID_LOVE,
                                                            Localization.rowIds.ID_SALE,
                                                            Localization.rowIds.ID_TRY_ME

                                                            ));
            }

            remainingTime.Set(saleText);

            if (productToShow == "ChristmasPack")
            {
                // The per-second countdown runs only for ChristmasPack with fewer than 4 days
                // left. StartCoroutine needs the object active in the hierarchy, hence the second
                // check.
                if (WelrinorSingleton<SeasonalPackManager>.Instance.GetChristmasSaleTimeRemaining().Days < 4 && gameObject.activeInHierarchy)
                {
                    StartCoroutine(UpdateTime());
                }
            }
        }
    }


    /// <summary>
    /// Refreshes the label every second while a sale text is returned. Once the text comes back
    /// empty, the label's parent and this button are hidden.
    /// </summary>
    IEnumerator UpdateTime()
    {
        string remainingTimeText = WelrinorSingleton<SeasonalPackManager>.Instance.GetSaleTimeRemaining(WelrinorSingleton<BillingManager>.Instance.GetPack(productToShow));

        while (!string.IsNullOrEmpty(remainingTimeText))
        {
            remainingTime.Set(remainingTimeText);
            yield return new WaitForSeconds(1);
            remainingTimeText = WelrinorSingleton<SeasonalPackManager>.Instance.GetSaleTimeRemaining(WelrinorSingleton<BillingManager>.Instance.GetPack(productToShow));
        }

        remainingTime.transform.parent.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }

    protected override void OnClick()
    {
        base.OnClick();
        WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.SendEventHit("Button", "MapButtonClicked", "MapInAppProduct");
        // An empty product id at click time is logged and replaced with "GemExtraLarge", so
        // BuyItem still receives a SKU.
        if (string.IsNullOrEmpty(productToShow))
        {
            WelrinorLog.Error(this.gameObject.name + " Clicking when product id is empty..");
            productToShow = "GemExtraLarge";
        }

        WelrinorSingleton<BuyDialog>.Instance.BuyItem(productToShow, null, null, false, "InAppButton");

    }

}
