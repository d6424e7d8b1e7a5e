/*
 * Button whose image shows only while the iOS recorder can record and is recording, rechecked on
 * ReplayKit start and stop events. Clicking opens a dialog offering start or stop; game touch is
 * off while the dialog is open and back on when it closes. Choosing stop subscribes to the stop
 * event, and a successful stop shares the recording.
 */
using System.Diagnostics;
using Welrinor;
using SA.iOS.ReplayKit;
using Google2u;

using UnityEngine;
using UnityEngine.UI;

using Debug = UnityEngine.Debug;


[RequireComponent(typeof(Image))]
public class WelrinorIosRecordingImage : WelrinorButtonInteractable
{
    Image img;

    private GameplayController controller
    {
        get { return WelrinorSingletonScene<GameplayController>.Instance; }
    }

    void Awake()
    {
        base.Awake();
        img = GetComponent<Image>();

        // Remove-then-add keeps one start handler even if Awake runs twice.
        ISN_ReplayKit.ActionRecordStarted -= HandleActionRecordStarted;
        ISN_ReplayKit.ActionRecordStarted += HandleActionRecordStarted;
        Check();
    }

    void OnDestroy()
    {
        ISN_ReplayKit.ActionRecordStarted -= HandleActionRecordStarted;
        // The stop handler is removed here as well, because it stays subscribed between a stop
        // request and its event.
        ISN_ReplayKit.ActionRecordStoped -= HandleActionRecordStoped;
    }

    void Check()
    {
        img.enabled = WelrinorIosRecorder.HasInstance && WelrinorIosRecorder.Instance.CanRecord && WelrinorIosRecorder.Instance.IsRecording;
    }

    void HandleActionRecordStoped(SA.Common.Models.Result res)
    {
        // The handler unsubscribes itself, so one stop request leads to at most one share.
        ISN_ReplayKit.ActionRecordStoped -= HandleActionRecordStoped;
        if (res.IsSucceeded)
        {
            WelrinorIosRecorder.Instance.ShareRec();
        }
        Check();
    }

    void HandleActionRecordStarted(SA.Common.Models.Result res)
    {
        Check();
    }

    protected override void OnClick()
    {
        base.OnClick();

        if (WelrinorIosRecorder.Instance.IsRecording)
        {
            string buttonText = TextStrings.Get(Google2u.Localization.rowIds.ID_STOP);
            GameTouch(false);
            WelrinorDialog.Instance.Show(TextStrings.Get(Google2u.Localization.rowIds.ID_RECORDING_ON), TextStrings.Get(Google2u.Localization.rowIds.ID_RECORD), new string[] { buttonText }).Closed +=
                (string buttonPressedText) =>
                {
                    GameTouch(true);
                    // Comparing with the localized button text separates the stop choice from any
                    // other way of closing the dialog.
                    if (buttonPressedText == buttonText)
                    {
                        WelrinorIosRecorder.Instance.StopRec();
                        // Remove-then-add keeps a single stop handler if stop is chosen again
                        // before the event arrives.
                        ISN_ReplayKit.ActionRecordStoped -= HandleActionRecordStoped;
                        ISN_ReplayKit.ActionRecordStoped += HandleActionRecordStoped;
                    }
                };

        }
        else
        {
            string buttonText = TextStrings.Get(Google2u.Localization.rowIds.ID_START);

            GameTouch(false);
            WelrinorDialog.Instance.Show(TextStrings.Get(Google2u.Localization.rowIds.ID_RECORDING_OFF), TextStrings.Get(Google2u.Localization.rowIds.ID_RECORD), new string[] { buttonText }).Closed +=
                (string buttonPressedText) =>
                {
                    GameTouch(true);
                    if (buttonPressedText == buttonText)
                    {
                        WelrinorIosRecorder.Instance.StartRec();
                    }
                };

        }
    }

    private void GameTouch(bool enable)
    {
        controller.IsGameTouchActive = enable;
    }
}
