/*
 * A test button that opens BuyDialog for the current itemId, then picks a random next item. Update
 * shows the current item id every frame.
 */
using UnityEngine;
using Welrinor;
using UnityEngine.UI;

public class BuyDialogTest : WelrinorButtonInteractable
{
	public Text					mytext;

	public string				itemId = "GemLarge";

	protected override void OnClick()
	{
		base.OnClick();
		WelrinorSingleton<BuyDialog>.Instance.BuyItem(itemId);
		itemId = WelrinorRandom.pickRandom(new string[]{"GemSmall", "WelcomePack", "PremiumPack", "LevelUp1", "GemLarge"});
	}

	void Update()
	{
		mytext.text = itemId;
	}
}
