/*
 * Toggle button that flips the life-notification flag in user settings and swaps between the on
 * and off sprites to match. On enable it shows "on" unless stored user settings say otherwise.
 */
using UnityEngine;
using Welrinor;

public class LifeNotificationToggleButton : WelrinorButtonInteractable {

	public Sprite on;
	public Sprite off;
	public UnityEngine.UI.Image img;

	bool isOn;
	
	void Awake()
	{
		time = 0.3f;
		base.Awake();

		if(img == null)
		{
			img = GetComponent<UnityEngine.UI.Image>();
		}
	}
	
	void OnEnable()
	{
		base.OnEnable();

		isOn = true;

		if(WelrinorSetting.HasUserSetting)
		{
			// Without loaded user settings the button defaults to on, but OnClick still writes to
			// WelrinorSetting.Instance.userSetting.
			isOn = WelrinorSetting.Instance.userSetting.lifeNotificationOn;
		}
		
		SetSprite();
	}

	protected override void OnClick ()
	{
		base.OnClick ();

		isOn = !isOn;

		SetSprite();

		WelrinorSetting.Instance.userSetting.lifeNotificationOn = isOn;
	}

	void SetSprite()
	{
		img.sprite = isOn ? on : off;
	}
}
