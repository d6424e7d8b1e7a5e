/*
 * Opens the shop panel with its content hidden, then reveals it in stages. Show records the entry
 * source, hides hosts and sale objects and starts the tween. ShowCompleted shows the hosts and,
 * when an in-app sale is on, starts a coroutine that shows the sale footer and objects after 0.6
 * seconds. Close stops that coroutine and clears the source.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Welrinor;

public class ShopUI : WelrinorSingletonSafe<ShopUI>
{
	public const float SALE_DELAY_TIME = 0.6f;
	public PlaneTweener myTweener;
	public TweenMe gemCounter;
	public GameObject[] saleObjs;
	public GameObject[] hosts;
	public TweenMe saleFooter;

	RectTransform myRect;

	public string ShopSource{get;private set;}

	int selectedHost;


	void Awake(){
		base.Awake();
		myRect = GetComponent<RectTransform>();
		myTweener.gameObject.SetActive(false);
	}
	void OnEnable(){
	}

	public void Show(string source,WelrinorPivot pivot = WelrinorPivot.None)
	{
        SaleManager.Instance.SaleViewed();
        if (!UM_InAppPurchaseManager.Client.IsConnected)
		{
			WelrinorSingleton<BillingManager>.Instance.Initialize();
		}
		// A source of "Map" becomes "Shop.Map"; a null or empty source becomes "Shop".
		if (!string.IsNullOrEmpty(source))
		source = "Shop." + source;
		else
		source = "Shop";
		ShopSource = source;
		foreach(var host in hosts){
			host.SetActive(false);
		}
		foreach(var s in saleObjs){
			s.SetActive(false);
		}
		if(!pivot.IsNone()){
			myRect.pivot = pivot.ToVector2();
		}
		myTweener.Show(ShowCompleted);
		gemCounter.gameObject.SetActive(!Welrinor.Constants.Levels.IsMap());
	}
	void ShowCompleted(){
		// Unity treats a destroyed component as equal to null, so the callback returns if the shop
		// was destroyed during the tween.
		if (this == null)
			return;
		foreach(var host in hosts){
			host.SetActive(true);
		}
		if (SaleManager.Instance.IsIAPSaleOn)
		{
			StartCoroutine("DelayEnableSale");
		}
	}
	IEnumerator DelayEnableSale(){
		yield return new WaitForSeconds(SALE_DELAY_TIME);
        saleFooter.Show();
		foreach(var s in saleObjs){
			s.SetActive(true);
		}
	}


	public void Close()
	{
		if (this == null)
			return;
		StopAllCoroutines();
		if (saleFooter != null)
			saleFooter.CloseDisable();
		gemCounter.CloseDisable();
		ShopSource = string.Empty;
		if (myTweener != null)
			myTweener.Close();
	}

	void OnDisable()
	{
		LeanTween.cancel(gameObject);
	}

	void PlayAnimation(string animationName)
    {
	}
}
