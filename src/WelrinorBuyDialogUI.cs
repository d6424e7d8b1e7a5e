/*
 * A purchase dialog that starts inactive, is filled and shown through Initialize, and reports one
 * result through Closed before destroying itself. The buy button passes its text to ButtonClicked,
 * while ClosePressed passes an empty string, so subscribers can tell a purchase tap from a
 * dismissal. Closed starts as an empty delegate, so invoking it needs no null check.
 */
using System;
using Welrinor;
using UnityEngine;
using UnityEngine.UI;

public class WelrinorBuyDialogUI : MonoBehaviour, IWelrinorDialog
{
    public WelrinorText titleText;
    public WelrinorText descriptionText;
    public WelrinorText price;

    public Image icon;

	public WelrinorDialogButton buyButton;

    [SerializeField]
    private WelrinorText bonusCoinTxt;
    [SerializeField]
    private GameObject ribbon;
    [SerializeField]
    private ParticleSystem particles;

    PlaneTweener tweener;

	public Action<string> Closed = new Action<string>(a => {});

	public void SubscribeClosed(Action<string> subscriber) {
		this.Closed += subscriber;
	}


	void Awake()
    {
        this.tweener = GetComponent<PlaneTweener>();
        gameObject.SetActive(false);
    }

	public void Initialize(Sprite icon, string title, string description, string price, string bonusCoin, 
        bool isCoinSaleDialog, WelrinorPivot pivot, string hostAnimName = null)
    {
        gameObject.SetActive(true);

        if (icon != null)
        {
            this.icon.sprite = icon;
        }
								
        this.titleText.Set(title);
        this.descriptionText.Set(description);
        this.buyButton.Set(price, buttonText => ButtonClicked(buttonText));

        bonusCoinTxt.Set(bonusCoin);
        ribbon.SetActive(isCoinSaleDialog);

        // None keeps the prefab's own pivot.
        if (pivot != WelrinorPivot.None)
        {
            GetComponent<RectTransform>().pivot = pivot.ToVector2();
        }

        if (isCoinSaleDialog)
        {
            WelrinorSingletonSafe<BaseManager>.Instance.CreatePlayAudioObject(WelrinorSingletonSafe<BaseManager>.Instance.sfxUI.coinSalePopUp);
        }

        // The tweener is shown only in play mode.
        if(Application.isPlaying)
            tweener.Show();
	}

    public void ClosePressed()
    {
        ButtonClicked(string.Empty);
    }

	public void ButtonClicked(string text)
    {
        if (particles != null)
        {
            this.particles.gameObject.SetActive(false);
        }

        // Closed fires before the close animation, so subscribers react at once, while the object
        // is destroyed only after the tween ends.
        this.Closed(text);

        this.tweener.Close(delegate()
        {
            Destroy(gameObject);
        });
		
	}

}
