/*
 * Shows a gift-request button whose icon follows the item passed to Initialize, and forwards that
 * item to the gift manager when clicked. Check hides the whole object whenever friends permission
 * is not granted, and it runs again on enable and on each initialization.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

[System.Obsolete("No gifts from BBP onwards. Only is Blossom and BSM")]
public class AskFriendButton : WelrinorButtonInteractable 
{
    public Image icon;

	FbGiftManager.Item item;
	void OnEnable()
	{
	    base.OnEnable();
		Check();
	}

	public void Initialize(FbGiftManager.Item item)
	{
		this.item = item;

		if(item == FbGiftManager.Item.GEMS)
		{
			icon.sprite = SpriteLoader.Instance.inAppItems.goldIcon;
		}
		else if(item == FbGiftManager.Item.LIFE)
		{
			icon.sprite = SpriteLoader.Instance.itemSprites.life;
		}

		Check();
	}

	public void InitLife()
	{
		Check();
	}

	protected override void OnClick ()
	{
		base.OnClick ();

		FbGiftManager.Instance.AskGift(item);
	}

	void Check()
	{
		gameObject.SetActive(FacebookManager.Instance.HasGrantedFriendsPermissions);
	}
}
