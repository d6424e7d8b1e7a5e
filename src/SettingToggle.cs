/*
 * Drives the settings panel. OnEnable copies the stored music, sound, notification and recording
 * choices onto the toggles and pauses a running game. Show picks the buttons that fit the current
 * scene and opens the panel at the given pivot. The Set methods write each toggle change back to
 * the user settings, and PausedGame lets the close button resume only a pause this panel made.
 */
using UnityEngine;
using Welrinor;

public class SettingToggle : MonoBehaviour 
{
	public CustomToggle MusicToggle;
	public CustomToggle SoundToggle;
	public CustomToggle RecordingToggle;
	public CustomToggle NotificationToggle;
	public CustomToggle musicInGameToggle;
	public CustomToggle soundInGameToggle;
	[SerializeField] GameObject notificationToggleObj;

	public GameObject LanguageButton;
	public GameObject ExitButton;
	public GameObject ContactUs;
	public GameObject RateButton;
	[SerializeField] DisableTouchScroller disableTouchScroller;
	[SerializeField] StopTime stopTime;
	public GameObject GameRestartButton;
	public GameObject helpButton;
	public GameObject soundToggleInGame;
	public GameObject soundToggleOld;
	public GameObject watchIntro;
	[SerializeField] GameObject levelNumber;
	[SerializeField] WelrinorText levelTxt;

	public AppPromoAdButton CrossPromo;

	PlaneTweener content;
	RectTransform myRect;
	public bool PausedGame { get; private set; }

	void Awake(){
		content = GetComponent<PlaneTweener>();
		myRect = GetComponent<RectTransform>();
	}

	void OnEnable()
	{
        if (WelrinorSingleton<WelrinorSetting>.HasInstance)
        {
            MusicToggle.SetToggle(WelrinorSingleton<WelrinorSetting>.Instance.userSetting.musicOn, false);
            SoundToggle.SetToggle(WelrinorSingleton<WelrinorSetting>.Instance.userSetting.soundOn, false);
			NotificationToggle.SetToggle(WelrinorSingleton<WelrinorSetting>.Instance.userSetting.notificationOn, false);

			musicInGameToggle.SetToggle(WelrinorSingleton<WelrinorSetting>.Instance.userSetting.musicOn, false);
			soundInGameToggle.SetToggle(WelrinorSingleton<WelrinorSetting>.Instance.userSetting.soundOn, false);
			
			if (RecordingToggle != null)
				RecordingToggle.SetToggle(WelrinorSingleton<WelrinorSetting>.Instance.userSetting.recordingOn, false);
			if (NotificationToggle != null)
				NotificationToggle.SetToggle(WelrinorSingleton<WelrinorSetting>.Instance.userSetting.notificationOn,false);
		}

        // Reset on every enable so a pause recorded by an earlier opening is not undone later. It
        // turns true only when a gameplay controller exists, the game is not already paused, and a
        // scene controller is present to pause it.
        PausedGame = false;
        if (WelrinorSingletonScene<GameplayController>.HasInstance)
        {
            if (!WelrinorSingletonScene<GameplayController>.Instance.gamePaused)
            {
                if (WelrinorSingletonScene<GameSceneController>.HasInstance)
                {
                    WelrinorSingletonScene<GameSceneController>.Instance.PauseGame(true);
                    PausedGame = true;
                }
            }
        }
    }

	public void Show(WelrinorPivot pivot)
	{
		// Menu shows language and rate; menu or map shows contact; map or game shows exit; map or
		// menu shows help.
		LanguageButton.SetActive(Welrinor.Constants.Levels.IsMenu());
		RateButton.SetActive(Welrinor.Constants.Levels.IsMenu());
		ContactUs.SetActive (Welrinor.Constants.Levels.IsMenu () || Welrinor.Constants.Levels.IsMap());
		ExitButton.SetActive(Welrinor.Constants.Levels.IsMap() || Welrinor.Constants.Levels.IsGame());
		helpButton.SetActive(Welrinor.Constants.Levels.IsMap() || Welrinor.Constants.Levels.IsMenu());
		if(CrossPromo.isActiveAndEnabled){
			CrossPromo.Start();
		}

		// The pivot is applied before content.Show so the opening tween uses it.
		myRect.pivot = pivot.ToVector2();
		content.Show();
		notificationToggleObj.SetActive(false);

		// Touch scrolling is switched off only on the map. The level label is filled in every
		// scene but shown only in a game.
		disableTouchScroller.enabled = Welrinor.Constants.Levels.IsMap();
		levelNumber.SetActive(Welrinor.Constants.Levels.IsGame());
		levelTxt.Set(GlobalData.GetCurrentLevel()+"");
	}

	public void Close()
	{        
		content.CloseDisable();
	}

	public void SetMusicEnable(bool enable)
    {
        WelrinorSingleton<WelrinorSetting>.Instance.userSetting.musicOn = enable;
        // Music changes reach the music manager at once when it exists; sound has no such listener
        // and is only stored.
        if (WelrinorSingletonSafe<BgMusicManager>.HasInstance)
        {
			WelrinorSingletonSafe<BgMusicManager>.Instance.MusicSettingChanged(enable);
        }
    }

    public void SetSoundEnable(bool enable)
    {
        WelrinorSingleton<WelrinorSetting>.Instance.userSetting.soundOn = enable; 
    }

	public void SetNotificationEnable(bool enable)
	{
		WelrinorSingleton<WelrinorSetting>.Instance.userSetting.notificationOn = enable;
		// Local notifications are re-initialized after the flag changes, when that singleton
		// exists.
		if(WelrinorSingleton<LocalNotifications>.HasInstance)
			WelrinorSingleton<LocalNotifications>.Instance.Initialize();
	}

	public void SetRecordingEnable(bool enable)
	{
		WelrinorSingleton<WelrinorSetting>.Instance.userSetting.recordingOn = enable;
	}
}
