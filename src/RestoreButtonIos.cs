/*
 * Keeps this restore button only in the iOS player, destroying its object in Awake on other
 * platforms, and on click asks the purchase client to restore purchases.
 */
using Welrinor;
public class RestoreButtonIos : WelrinorButtonInteractable {
	void Awake(){
		base.Awake();
		if(UnityEngine.Application.platform != UnityEngine.RuntimePlatform.IPhonePlayer)
			UnityEngine.GameObject.Destroy(this.gameObject);
	}
	protected override void OnClick(){
		base.OnClick ();
		UM_InAppPurchaseManager.Client.RestorePurchases();
	}
}
