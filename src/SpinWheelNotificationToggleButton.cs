/*
 * Toggles the spin notification setting. It shows on or off from the saved user setting, or on
 * when there is none, and each click flips the state, swaps the sprite and writes it back.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
public class SpinWheelNotificationToggleButton : WelrinorButtonInteractable
{
	public Sprite on, off;
	
	public Image img;
	bool isOn;

	void Awake()
    {
        time = .3f;
		base.Awake ();

		if (img == null)
        {
			img = GetComponent<Image> ();
		}
	}

	void OnEnable()
    {
		base.OnEnable ();

		isOn = true;

		if (WelrinorSetting.HasUserSetting)
        {
			isOn = WelrinorSetting.Instance.userSetting.spinNotificationOn;
		}
		SetSprite ();
	}

	protected override void OnClick()
    {
		base.OnClick ();

		isOn = !isOn;
		SetSprite ();

		WelrinorSetting.Instance.userSetting.spinNotificationOn = isOn;
	}

	private void SetSprite()
    {
		img.sprite = isOn ? on : off;
	}
}
