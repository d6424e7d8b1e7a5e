using Welrinor;

public class SettingCloseButton : WelrinorEscapeButton {

	public PlaneTweener myTweener;

	protected override void OnClick()
	{
		base.OnClick();
		// Unpauses only in a game scene before closing the panel.
		if (WelrinorSingletonScene<GameSceneController>.HasInstance)
		{
			WelrinorSingletonScene<GameSceneController>.Instance.PauseGame(false);
		}
		myTweener.Close();
	}
}
