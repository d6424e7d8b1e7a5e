/*
 * Shows the recording toggle only where the recorder reports CanRecord, starts it at the saved
 * recordingOn value, and writes each later change back to that user setting.
 */
using UnityEngine;
using Welrinor;
public class IosRecordingToggle : WelrinorToggle {
	new void OnEnable ()
	{
		base.OnEnable ();
		gameObject.SetActive (WelrinorSingleton<WelrinorIosRecorder>.Instance.CanRecord);
		SetToggle (Welrinor.WelrinorSingleton<Welrinor.WelrinorSetting>.Instance.userSetting.recordingOn);
	}

	public override void SetToggle (bool value)
	{
		base.SetToggle (value);
		Welrinor.WelrinorSingleton<Welrinor.WelrinorSetting>.Instance.userSetting.recordingOn = value;
	}
}
