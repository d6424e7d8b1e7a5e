/*
 * Shows a cross-promotion panel for a PromoApp and sends the player to that app's store page when
 * clicked. Show fills the texts, picks the least-viewed interstitial URL and downloads it, then
 * tweens the panel in and reveals the footer only once that tween finishes. The downloaded texture
 * is kept in downloadedInterstitial until Clean destroys it, either when a newer image arrives or
 * after Close's tween ends. Click and OpenApp choose the Amazon or Google Play route, with
 * fallbacks if opening a URL throws.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Google2u;
using Welrinor;

public class CrossPromoUI : WelrinorSingletonSafe<CrossPromoUI>
{
	public WelrinorText titleText;
	public WelrinorText descriptionText;
	public WelrinorText myPromoText;

	public Image img;
	public TweenMe footer;

	private PlaneTweener myTweener;
	private RectTransform myRect;
	private Texture2D downloadedInterstitial;
	int? loadViewTimeout;
	PromoApp myApp;

	void Awake()
	{
		base.Awake ();
		// The PlaneTweener is on this same object, so the next lines deactivate this panel until a
		// Show.
		myRect = GetComponent<RectTransform> ();
		myTweener = GetComponent<PlaneTweener> ();
		myTweener.gameObject.SetActive (false);
		footer.gameObject.SetActive (false);
	}

	public void Show(PromoApp app, bool autoOpen, WelrinorPivot pivot = WelrinorPivot.None)
	{
		// Clear the previous sprite first, so an old interstitial doesn't show while the new one
		// downloads.
		img.overrideSprite = null;
		myApp = app;
		// English shows the app's own name and description; other languages get a random localized
		// title with the app name as the description.
		if (WelrinorSingleton<TextStrings>.Instance.IsEnglish ()) {
			titleText.Set (app.name);
			descriptionText.Set (app.description);
		} else {
			titleText.Set (TextStrings.Get(WelrinorRandom.pickRandom(Localization.rowIds.ID_UNLOCKED, Localization.rowIds.ID_AWARDED, Localization.rowIds.ID_YOU_WIN)));
			descriptionText.Set (app.name);
		}
		myPromoText.Set (TextStrings.Get(WelrinorRandom.pickRandom(Localization.rowIds.ID_NEWAPP_1, Localization.rowIds.ID_NEWAPP_2, Localization.rowIds.ID_NEWAPP_3)));

		string interstitialUrl =  WelrinorSingleton<AppInstallChecker>.Instance.GetLowestViewed (app.interstitialUrls);

		if (!string.IsNullOrEmpty (interstitialUrl)) {
			// When the texture arrives, Clean destroys the previous one before the new one is
			// stored and counted as viewed.
			WelrinorSingleton<DownloadImage>.Instance.DownloadValid (interstitialUrl, delegate(Texture2D tex2D) {
				Clean ();
				downloadedInterstitial = tex2D;
				WelrinorSingleton<AppInstallChecker>.Instance.Viewed(interstitialUrl);
				img.overrideSprite = WelrinorUILib.SpriteFromTexture2d (tex2D);
			}, false);
		}

		if (!pivot.IsNone ()) {
			myRect.pivot = pivot.ToVector2 ();
		}

		footer.gameObject.SetActive (false);
		// The footer stays hidden until the show tween completes.
		myTweener.Show (()=>{
			// Unity objects compare equal to null once destroyed, so this guards a callback that
			// can run after the panel is gone.
			if(this != null && footer != null) footer.Show();
		});
	}

	public void Close()
	{
		if(this != null && footer != null) footer.CloseDisable();
		// Clean runs only after the close tween finishes, so the image stays visible while the
		// panel animates out.
		if(this != null && myTweener != null) myTweener.Close(Clean);
	}

	public void Clean()
	{
		// Only a texture this panel downloaded is destroyed, and the sprite made from it is
		// cleared first.
		if(this != null && downloadedInterstitial != null)
		{
			img.overrideSprite = null;
			Destroy (downloadedInterstitial);
		}
	}

	void OnDisable()
	{
		LeanTween.cancel (gameObject);
	}

	void ViewLoaded()
	{
		CancelTween ();
		WelrinorSingletonSafe<WelrinorLoading>.Instance.Hide ();
	}

	string GetGoogleStoreUrl(string path, string toApp, string fromApp)
	{
		// The referrer value is percent-encoded, so %3D and %26 stay inside the single referrer
		// parameter as = and &.
		string output = string.Format ("{0}?id={1}&referrer=utm_source%3Dcrosspromo%26utm_medium%3Dinappcross%26utm_campaign%3D{2}", path, toApp,fromApp);
		WelrinorLog.Info ("Store Url = " + output);
		return output;
	}

	void CancelTween()
	{
		if (loadViewTimeout.HasValue)
			LeanTween.cancel (loadViewTimeout.Value);
	}

	public void OpenApp(PromoApp toOpen)
	{
		// Nothing opens for a null app, or when ShowEnableInternet returns true.
		if (toOpen == null)
			return;

		if (WelrinorSingleton<BuyDialog>.Instance.ShowEnableInternet())
			return;

		try
		{
			// Amazon builds with an Amazon package try the amzn scheme first and fall back to the
			// Amazon web page if that throws.
			if(WelrinorLibSetting.IsAmazon() && !string.IsNullOrEmpty(toOpen.amazonPackage))
			{
				try
				{
					Application.OpenURL("amzn://apps/android?p="+toOpen.amazonPackage);
				}
				catch(Exception)
				{
					Application.OpenURL("https://www.amazon.com/gp/mas/dl/android?"+toOpen.amazonPackage);
				}
			}
			else
			{
				Application.OpenURL(GetGoogleStoreUrl("market://details",toOpen.package, Communicator.PACKAGE));
			}

		}
		catch(Exception)
		{
			// If opening the market URL throws, the same details page is opened through the Play
			// Store web address.
			Application.OpenURL(GetGoogleStoreUrl("https://play.google.com/store/apps/details",toOpen.package, Communicator.PACKAGE));
		}
	}
	public void Click()
	{
		if (myApp != null) {
			OpenApp(myApp); 
		}
	}
}
