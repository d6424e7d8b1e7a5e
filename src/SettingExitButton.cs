/*
 * Serves as quit or back button in settings: a game scene shows the first icon and the quit text,
 * other scenes the second icon and the back text. A click on the map plays the level loading
 * effect. In a game it quits to home through GameSceneController when present, and in any other
 * scene it only logs an error.
 */
using UnityEngine;
using Welrinor;

public class SettingExitButton : WelrinorButtonInteractable {

	[SerializeField]
	WelrinorText buttonText;
	[SerializeField]
	GameObject[] icons;

	void OnEnable()
	{
		base.OnEnable();
		if (Welrinor.Constants.Levels.IsGame())
		{
			icons[0].SetActive(true);
			icons[1].SetActive(false);
			buttonText.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_QUIT_GAME));
		}
		else
		{
			icons[0].SetActive(false);
			icons[1].SetActive(true);
			buttonText.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_BACK));
		}
	}

	protected override void OnClick(){
		base.OnClick();
		if (Welrinor.Constants.Levels.IsMap())
		{
			WelrinorLoading.Instance.ShowLevelLoadingEffect(3);
		}
		else if (Welrinor.Constants.Levels.IsGame())
		{
			if (WelrinorSingletonScene<GameSceneController>.HasInstance)
			{
				WelrinorSingletonScene<GameSceneController>.Instance.QuitAndGoHome();
			}
		}
		else
		{
			Debug.LogError("ExitButtonPressed nowhere?");
		}
	}
}
