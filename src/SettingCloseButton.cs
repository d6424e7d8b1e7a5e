using Welrinor;

public class SettingCloseButton : WelrinorEscapeButton {

	public PlaneTweener myTweener;

	protected override void OnClick()
	{
		base.OnClick();
		// Unpauses only in a game scene, and only the pause the settings panel made, before closing it.
		if (WelrinorSingletonScene<GameSceneController>.HasInstance && myTweener.GetComponent<SettingToggle>().PausedGame)
		{
			WelrinorSingletonScene<GameSceneController>.Instance.PauseGame(false);
		}
		myTweener.Close();
	}
}
