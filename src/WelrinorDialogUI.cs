/*
 * Builds and runs a modal dialog from a prefab. Awake caches the PlaneTweener and hides the
 * object. Initialize fills the title, text and icon, instantiates one button per non-empty label,
 * and plays the show animation. Every button reports its label to ButtonClicked, which notifies
 * Closed subscribers and destroys the dialog after the close animation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// General purpose pop-up for modal content
/// </summary>
public class WelrinorDialogUI : MonoBehaviour, IWelrinorDialog
{
    public Welrinor.WelrinorDialogButton buttonPrefab;
    public WelrinorText mainText;
    public WelrinorText titleText;
    public Button closeButton;
    public Transform buttonParent;
    public Image icon;
    public GameObject panel;
    public OverlayButtonController overlayBtnCtrl;

    public Welrinor.DisableWelrinorEscape disableEscape;
    private PlaneTweener tweener;

    /// <summary>
    /// whenever Close() button is pressed, it will trigger the action
    /// </summary>
    public Action<string> Closed = (a) => { };

    public void SubscribeClosed(Action<string> subscriber)
    {
        Closed += subscriber;
    }

    public void Initialize(string title, string text, bool showCloseButton, string[] buttonsTextArr, Sprite icon, TweenMe.ShowEffect showEffect, Welrinor.WelrinorPivot pivot, string hostAnimName = "", bool showSnowFlake = true)
    {
        gameObject.SetActive(true);

        closeButton.gameObject.SetActive(showCloseButton);
        // The escape blocker is on exactly when the close button is hidden.
        disableEscape.enabled = !showCloseButton;
        titleText.Set(title);
        mainText.Set(text);

        if (icon != null)
        {
            this.icon.sprite = icon;
        }

        if (buttonsTextArr != null && buttonsTextArr.Length > 0)
        {
            foreach (string buttonText in buttonsTextArr)
            {
                // Null or empty labels are skipped, so {"OK", "", "Cancel"} yields two buttons.
                if (string.IsNullOrEmpty(buttonText))
                    continue;

                var newButton = Instantiate(buttonPrefab);
                // Passing false for worldPositionStays keeps the prefab's local layout under the
                // button container.
                newButton.transform.SetParent(buttonParent, false);
                newButton.gameObject.SetActive(true);

                WelrinorLog.Dbg("WelrinorDialogUI. Setting button text:" + buttonText);
                newButton.Set(buttonText, ButtonClicked);
            }
        }

        if (overlayBtnCtrl != null)
        {
            overlayBtnCtrl.Reset();
        }

        tweener.showEffect = showEffect;

        // None keeps the pivot authored on the prefab.
        if (pivot != Welrinor.WelrinorPivot.None)
        {
            GetComponent<RectTransform>().pivot = pivot.ToVector2();
        }

        tweener.ReportToFrostOverlay = showSnowFlake;
        tweener.Show();
    }

    public void ButtonClicked(string text)
    {
        WelrinorLog.Dbg("WelrinorDialogUI. Button clicked:" + text);

        // Subscribers are told before the close animation starts. Closed starts as an empty
        // lambda, so it is never null here.
        Closed(text);

        tweener.Close(() =>
        {
            Destroy(this.gameObject);
        });
    }

    public void ShowOverlayButton(Vector2 position, OverlayButtonController.OverlayItem overlayItem, Action onClick)
    {
        if (overlayBtnCtrl != null)
        {
            overlayBtnCtrl.transform.position = new Vector3(position.x, position.y, 0f);
            overlayBtnCtrl.Show(overlayItem, onClick);
        }
    }

    private void Awake()
    {
        tweener = GetComponent<PlaneTweener>();

        // The dialog stays hidden until Initialize activates it.
        gameObject.SetActive(false);
    }
}
