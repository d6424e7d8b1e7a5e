/*
 * On click, opens the diamond shop popup, but only when a PopupCanvas instance exists.
 */
using UnityEngine;
using Welrinor;
using UnityEngine.UI;

[System.Obsolete("to deprecate")]
public class BuyDiamondButton : WelrinorButtonInteractable 
{
	protected override void OnClick()
	{
		base.OnClick();
		if (WelrinorSingletonSafe<PopupCanvas>.HasInstance == true)
		{
			WelrinorSingletonSafe<PopupCanvas>.Instance.Show(PopupCanvas.PopupType.DIAMOND_SHOP);
		}
	}
}
