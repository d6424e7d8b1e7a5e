/*
 * On click, opens the life shop popup with this button's pivot, but only when a PopupCanvas
 * instance exists.
 */
using UnityEngine;
using Welrinor;
using UnityEngine.UI;

public class BuyLifeButton : WelrinorButtonInteractable 
{
	public WelrinorPivot pivot;
	
	protected override void OnClick()
	{
		base.OnClick();
		if (WelrinorSingletonSafe<PopupCanvas>.HasInstance == true)
		{
			WelrinorSingletonSafe<PopupCanvas>.Instance.Show(PopupCanvas.PopupType.LIFE_SHOP, "", pivot);
		}
	}
}
