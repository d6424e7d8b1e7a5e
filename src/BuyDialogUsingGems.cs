/*
 * A gem purchase dialog. Show fills in its texts and stores the cost. Purchased spends coins
 * through CoinManager and reports true on success. A shortfall opens the diamond shop instead,
 * without invoking Result. Closed reports false and animates out.
 */
using UnityEngine;
using Welrinor;
using UnityEngine.UI;

[System.Obsolete("to deprecate")]
public class BuyDialogUsingGems : MonoBehaviour {
	public System.Action<bool>   Result =  (a) => {  };

	public Text banner;
	public Text heading;
	public Text description;
	public Text cost;

	int            costValue;
	GEAnim         myAnim;

	void Awake()
	{
		myAnim = GetComponent<GEAnim>();
	}
	public void Show(string banner, string heading, string description, int cost)
	{
		this.banner.text = banner;
		this.heading.text = heading;
		this.description.text = description;
		this.costValue = cost;

		this.cost.text = WelrinorStringLib.getNumberString(cost);
		myAnim.MoveIn();
	}

	void OnDestroy(){
		// Cancels any pending tween or the delayed destroy, so no callback runs on a destroyed
		// object.
		LeanTween.cancel(gameObject);
	}

	public void Closed() {
		Result (false);

		myAnim.MoveOut();
		// The destroy is delayed by the move-out duration.
		LeanTween.delayedCall(gameObject, myAnim.m_MoveOut.Time, ()=>{
			Destroy(gameObject);
		});

		gameObject.SetActive(false);
	}

	public void Purchased() 
	{	
		if (CoinManager.Instance.Subtract(costValue) == true)
		{
			Result(true);
		}else{
			WelrinorSingletonSafe<PopupCanvas>.Instance.Show(PopupCanvas.PopupType.DIAMOND_SHOP);
		}
	}
}
