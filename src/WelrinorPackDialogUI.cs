/*
 * Fills and runs a purchase pack pop-up. InitializeBoost writes the current and increased heart
 * cap, booster counts and infinite-life hours into the labels, may show a struck-out old price
 * with a sale countdown, plays the show animation and applies the seasonal theme. Buying or
 * closing goes through ButtonClicked, which notifies Closed and destroys the pop-up after the
 * close animation.
 */
using TMPro;
using UnityEngine;

[ExecuteInEditMode]
public class WelrinorPackDialogUI : MonoBehaviour, IWelrinorDialog
{
    public TextMeshProUGUI heartOld;
    public TextMeshProUGUI heartNew;
    public TextMeshProUGUI heartIncrease;
    public TextMeshProUGUI bombCount;
    public TextMeshProUGUI colorCount;
    public TextMeshProUGUI infiniteLifeText;
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI oldPriceText;
    public Welrinor.WelrinorDialogButton buyButton;
    public PackThemeItem[] themedItems;
	public PackThemeUIController[] themeUIController;
	
	private PlaneTweener tweener;

	[SerializeField]
	private WelrinorText heartIncDescription;

	[SerializeField]
	private WelrinorText infiniteLifeDescription;

	[SerializeField]
	private PackSaleFooter saleFooter;
	
	public System.Action<string> Closed = (a) => { };

    public void SubscribeClosed(System.Action<string> subscriber)
    {
        Closed += subscriber;
    }

	public void InitializeBoost(SeasonalPackManager.PackType theme, Sprite icon, string title, string text, Welrinor.BillingManager.Currency packReward, string buyText, Welrinor.WelrinorPivot pivot)
    {
        gameObject.SetActive(true);
        
        // The buy button reports buyText to ButtonClicked.
        this.buyButton.Set(buyText, ButtonClicked);
        
		this.heartOld.text = Welrinor.WelrinorStringLib.getNumberString(ItemManager.CapOfLife, true);
        // With a life cap of 5 and a reward of 3 hearts, the old, new and increase labels read 5,
        // 8 and 3 before number formatting.
        this.heartNew.text = Welrinor.WelrinorStringLib.getNumberString(ItemManager.CapOfLife + packReward.Hearts, true);
        this.heartIncrease.text = Welrinor.WelrinorStringLib.getNumberString(packReward.Hearts, true);
		this.heartIncDescription.Set(TextStrings.GetFmt(Google2u.Localization.rowIds.ID_WELCOME_PACK_LIVES, heartOld.text, heartNew.text));

		// The description row chosen depends on whether AdvManager can currently show ads.
		infiniteLifeDescription.Set(TextStrings.Get(Welrinor.WelrinorSingleton<Welrinor.AdvManager>.Instance.CanShowAds() ? Google2u.Localization.rowIds.ID_WELCOME_PACK_INFINITE_DESC : Google2u.Localization.rowIds.ID_WELCOME_PACK_INFINITE_DESC_1));

		this.bombCount.text = "x" + Welrinor.WelrinorStringLib.getNumberString(packReward.Bomb, true);
        this.colorCount.text = "x" + Welrinor.WelrinorStringLib.getNumberString(packReward.Colorful, true);
        this.infiniteLifeText.text = packReward.InfiniteLifeHours + "h";
        this.oldPriceText.gameObject.SetActive(false);

        if (!pivot.IsNone())
        {
            GetComponent<RectTransform>().pivot = pivot.ToVector2();
        }

        // A weighted random check decides whether this showing presents a sale. Otherwise, the
        // sale footer is hidden.
        if (Welrinor.WelrinorRandom.getRandomWeightageBool(80f))
        {
            this.oldPriceText.text = Welrinor.WelrinorStringLib.GetNewPrice(buyText, Welrinor.WelrinorRandom.pickRandom(2f, 2f, 3f));
            // The old price stays hidden when the derived price equals the buy text.
            this.oldPriceText.gameObject.SetActive(this.oldPriceText.text != buyText);

            tweener.Show(()=> 
            {
                //Start the counter only when finished showing the pack
                saleFooter.StartCounter();
            });
        }
        else
        {
            saleFooter.gameObject.SetActive(false);
            tweener.Show();
        }

        // The theme is applied after the show animation has been started.
        SetTheme(theme);
    }

    public void ClosePressed()
    {
        // Closing sends an empty string, so subscribers can tell it apart from a purchase, which
        // carries the buy button text.
        ButtonClicked(string.Empty);
    }

    public void ButtonClicked(string text)
    {
        Closed(text);

        tweener.Close(() =>
        {
            Destroy(this.gameObject);
        });
    }

    public void SetTheme(SeasonalPackManager.PackType newTheme)
    {
        //Themed items
        if (themedItems != null)
        {
            foreach (var item in themedItems)
            {
                // Null slots in themedItems are skipped.
                if (item != null)
                {
                    item.SetTheme(newTheme);
                }
            }
        }

        if (themeUIController == null || themeUIController.Length == 0)
        {
            return;
        }

        for (int i = 0; i < themeUIController.Length; i++)
        {
            themeUIController[i].SetTheme(newTheme);
        }
    }

	private void Awake()
	{
		tweener = GetComponent<PlaneTweener>();
		// The pop-up stays hidden until InitializeBoost activates it.
		gameObject.SetActive(false);
	}

}
