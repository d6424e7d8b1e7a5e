/*
 * Queues in-game toast messages and shows them one at a time. ShowWelrinor enqueues a message
 * unless the same text is already pending. The update manager's WelrinorUpdate callback dequeues
 * the next message whenever none is showing. Toasting fades it in and schedules ClearToast, which
 * hides it and frees the slot. Show instead hands the text to the Android toast manager.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WelrinorToast : Welrinor.WelrinorSingletonSafe<WelrinorToast>, Welrinor.IUpdate
{
    private const float APPEAR_TIME = 0.3f;
    private const float SHOW_TIME = 4f;

    public Text textUI;
    public CanvasGroup canvasGroup;
    
    private volatile bool isToasting;
    Queue<ToastMessage> pendingToast = new Queue<ToastMessage>();
    private int? updaterId;

	//Uni New Toast
	public void Show(string text, float time = SHOW_TIME)
	{
		SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.ShowToastNotification(text);
	}

    //Welrinor existing Toast
    public void ShowWelrinor(string text, float time = SHOW_TIME)
    {
        ShowWelrinor(new ToastMessage(text, time));
    }

    private void ShowWelrinor(ToastMessage toastMessage)
    {
        // Only pending messages are compared. If "Saved" is queued twice before it shows, the
        // second is dropped, but once dequeued the same text can queue again.
        if (toastMessage != null && !string.IsNullOrEmpty(toastMessage.message) && !pendingToast.Any(t => t.message == toastMessage.message))
        {
            pendingToast.Enqueue(toastMessage);
        }
    }

    private void OnEnable()
    {
        canvasGroup.gameObject.SetActive(false);

        // The update manager drives WelrinorUpdate from here until OnDisable deregisters it.
        updaterId = Welrinor.WelrinorUpdateManager.Register(this, 0.25f, true);

        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDisable()
    {
        updaterId = Welrinor.WelrinorUpdateManager.DeRegister(updaterId);

        SceneManager.sceneLoaded -= OnSceneLoaded;

        ClearToast();

        LeanTween.cancel(this.gameObject);
    }

    private void Toasting(ToastMessage toastMessage)
    {
        canvasGroup.alpha = 0f;

        if (canvasGroup != null && canvasGroup.gameObject != null)
        {
            canvasGroup.gameObject.SetActive(true);
        }
        else
        {
            WelrinorLog.Error("CanvasGroup is null");
        }
        
        textUI.text = toastMessage.message;
        // Fades alpha from 0 to 1 over APPEAR_TIME, then holds for the message's time before
        // clearing, which is 0.3 s plus 4 s by default. Estimated time keeps the fade running
        // while Time.timeScale is 0.
        LeanTween.value(gameObject, v => { canvasGroup.alpha = v; }, 0f, 1f, APPEAR_TIME).setUseEstimatedTime(true)
            .setOnComplete(() =>
            {
                LeanTween.delayedCall(gameObject, toastMessage.time, ClearToast).setUseEstimatedTime(true);
            });
    }

    private void ClearToast()
    {
        // The this == null check uses Unity's destroyed-object equality, so a delayed call that
        // fires after destruction does nothing.
        if (this == null || textUI == null || canvasGroup == null || canvasGroup.gameObject == null)
        {
            return;
        }
        textUI.text = string.Empty;
        canvasGroup.gameObject.SetActive(false);

        isToasting = false;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // A scene load hides the current toast, but queued messages stay and show afterwards.
        ClearToast();
    }

    public bool IsVisible { get { return isToasting; } }

    void Welrinor.IUpdate.WelrinorUpdate()
    {
        if (!isToasting && pendingToast.Count > 0)
        {
            isToasting = true;
            
            Toasting(pendingToast.Dequeue());
        }
    }

    private class ToastMessage
    {
        public string message;
        public float time;
        public ToastMessage(string message, float time = SHOW_TIME)
        {
            this.message = message;
            this.time = time;
        }
    }
}
