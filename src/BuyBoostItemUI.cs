/*
 * One boost pack option in the buy dialog. Set shows the pack size and its discounted total, and a
 * click passes both to BoostDialogUI.
 */
using UnityEngine;
using Welrinor;
using UnityEngine.UI;
using TMPro;

public class BuyBoostItemUI : WelrinorButtonInteractable 
{
	public Image 					icon;

	public TextMeshProUGUI							counterText;

	public TextMeshProUGUI							costText;

	/// <summary>
	/// Pack size, set in the inspector and read by Set and OnClick.
	/// </summary>
	public int 						count;
	int				myPrice;

	// ----------------------------------------------
	public void Set(Sprite icon, int perItemCost) {
		this.icon.sprite = icon;
		counterText.text = "x" + count;

		// Set must run before a click, because OnClick sends myPrice.
		myPrice = GetCost(perItemCost, count);
		costText.text = myPrice.ToString();
	}

	// ----------------------------------------------
	protected override void OnClick()
	{
		base.OnClick();
		WelrinorSingletonSafe<BoostDialogUI>.Instance.BuyBoostPressed(count, myPrice);
	}

	// ----------------------------------------------
	int GetCost(int perItemCost, int count) {
		var discount = 0f;
		
		if (count >= 5) {
			discount += 5f;
		}
		
		if (count >= 10) {
			discount += 5f;
		}
		
		var total = count * perItemCost * (1-(discount/100));
		var value = (int)total;
		
		if (discount > 0f) {
			value = value - ((int)value % 5);
		}

		return value;
	}
}
