/*
 * Shows either an in-app bonus sale button or a backup button once the player has unlocked level
 * five. OnEnable first resets both to a locked, hidden state, and Set picks the sale with 75
 * percent weight when one exists. SetContentActive swaps materials, footer, button and sale label,
 * and changes layout only when needed. A click logs an analytics event and opens the diamond shop
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using System.Collections.Generic;

public class SaleAdButton : CancelAutoPlayButton 
{
    private const float SALE_WEIGHTAGE = 75f;

	public WelrinorText sale;
	public GameObject content;
	public GameObject backupButton;
    [SerializeField]
    private Material unlockMaterial;
    [SerializeField]
    private Material lockMaterial;
    [SerializeField]
    private GameObject footer;

    void Set()
    {
        var saleInfo = DailySale.GetLargestSale(DailySale.SaleInfo.Type.IN_APP_BONUS);
        if (saleInfo!=null && WelrinorRandom.getRandomWeightageBool(SALE_WEIGHTAGE))
        {
            SetContentActive(true);
            sale.Set((int)saleInfo.sale + "%");
        }
        else
        {
            // The backup is activated before SetContentActive(false) so that call's layout block
            // runs and hides this button. In OnEnable the backup was just deactivated, so the same
            // call there skips the block and only locks the visuals.
            backupButton.SetActive(true);
            SetContentActive(false);
        }
    }

	void OnEnable () 
	{
		base.OnEnable();
        backupButton.SetActive(false);
        SetContentActive(false);
        if (WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked >= 5)
        {
            Set();
        }
	}

	void OnDisable () 
	{
		base.OnDisable();
	}

    void SetContentActive(bool state)
    {
        bool isLocked = !state;
        var imgs = new List<Image>(GetComponentsInChildren<Image>(true));
        imgs.Add(GetComponent<Image>());
        imgs.ForEach(x => { if (x != null)
            {
                x.material = isLocked ? lockMaterial : unlockMaterial;
            }
        });
        footer.SetActive(!isLocked);
        button.enabled = !isLocked;
        sale.gameObject.SetActive(state);
        // Once the backup is active the sale button hides itself and drops out of the layout; it
        // comes back when the sale shows.
        if(state || backupButton.activeSelf)
        {
            content.SetActive(state);
            GetComponent<Image>().enabled = state;
            GetComponent<LayoutElement>().ignoreLayout = !state;
            backupButton.SetActive(!state);
        }       
    }

	void OnDestroy () 
	{
		LeanTween.cancel(gameObject);
	}
	
	protected override void OnClick () 
	{
		base.OnClick ();
		WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.SendEventHit("Button", "MapButtonClicked", "MapSale", -1, null, null, null, false);
		PopupCanvas.Instance.Show(PopupCanvas.PopupType.DIAMOND_SHOP,"SaleButton");
	}
}
