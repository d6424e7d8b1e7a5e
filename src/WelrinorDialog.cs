/*
 * Creates dialogs: each Show method instantiates a prefab, parents it under this object and
 * initializes it. The plain and exit dialogs also forward their close event to the static Closed
 * with the dialog text and the chosen button text, so one listener can observe all of them. The
 * pack and buy dialogs are returned without this forwarding, so callers subscribe on the returned
 * object.
 */
using System;
using Welrinor;
using UnityEngine;

public class WelrinorDialog : WelrinorSingletonSafe<WelrinorDialog>
{
    public WelrinorDialogUI dialogUIPrefab;

    public WelrinorPackDialogUI dialogPackUIPrefab;

    public WelrinorBuyDialogUI dialogBuyUIPrefab;

    public WelrinorExitDialogUI dialogExitPrefab;

    /// <summary>
    /// Being static, this delegate keeps its subscribers independent of any one instance. It starts
    /// empty, so it can be invoked with no subscribers.
    /// </summary>
    public static Action<string, string> Closed = new Action<string, string>((a, b) => {});

    public WelrinorDialogUI Show(string text, string title = "", string[] buttonsText = null, bool showClose = true, Sprite icon = null, TweenMe.ShowEffect showEffect = TweenMe.ShowEffect.Scale0to1, WelrinorPivot pivot = WelrinorPivot.None, string hostAnimName = "", bool showSnowFlake = true)
    {
        WelrinorDialogUI dialog = Instantiate(dialogUIPrefab);
        dialog.gameObject.SetActive(true);

        // Passing false to SetParent keeps the prefab's local position, rotation and scale instead
        // of its world placement.
        dialog.transform.SetParent(this.transform, false);
        dialog.Initialize(title, text, showClose, buttonsText, icon, showEffect, pivot, hostAnimName, showSnowFlake);
        dialog.Closed += delegate(string buttonText)
        {
            if (Closed != null)
            {
                // Called with the dialog body text first and the button text second.
                Closed(text, buttonText.Clone().ToString());
            }
        };

        return dialog;
    }

    public WelrinorExitDialogUI ShowExitDialog(string text, string title = "", string button1Text = null, string button2Text = null, 
        bool showClose = true, Sprite icon = null, TweenMe.ShowEffect showEffect = TweenMe.ShowEffect.Scale0to1, 
        WelrinorPivot pivot = WelrinorPivot.None, bool showHeaderHost = false, bool isGameQuitPanel = false)
    {
        WelrinorExitDialogUI dialog = Instantiate(dialogExitPrefab);
        dialog.gameObject.SetActive(true);

        dialog.transform.SetParent(this.transform, false);
        dialog.Initialize(title, text, showClose, button1Text, button2Text, icon, showEffect, pivot, showHeaderHost, isGameQuitPanel);
        dialog.Closed += delegate(string buttonText)
        {
            if (Closed != null)
            {
                Closed(text, buttonText.Clone().ToString());
            }
        };

        return dialog;
    }

    /// <summary>
    /// Returns the pack dialog after InitializeBoost, without subscribing to any of its events.
    /// </summary>
    public WelrinorPackDialogUI ShowBuyPack(SeasonalPackManager.PackType theme, Sprite icon, string text, BillingManager.Currency toReward, string title, string buttonsText, WelrinorPivot pivot = WelrinorPivot.None)
    {
        WelrinorPackDialogUI dialog = Instantiate(dialogPackUIPrefab);
        dialog.transform.SetParent(this.transform, false);

        dialog.InitializeBoost(theme, icon, title, text, toReward, buttonsText, pivot);

        return dialog;
    }

    public WelrinorBuyDialogUI ShowBuy(Sprite icon, string title, string description, string price, BillingManager.Currency toReward, 
        string bonusCoin = "", bool showRibbon = false, WelrinorPivot pivot = WelrinorPivot.None, string hostAnimName = null)
    {
        // The dialog's Awake deactivates it, so it is activated again here; Initialize activates
        // it as well.
        WelrinorBuyDialogUI dialog = Instantiate(dialogBuyUIPrefab);
        dialog.transform.SetParent(this.transform, false);
        dialog.gameObject.SetActive(true);

        dialog.Initialize(icon, title, description, price, bonusCoin, showRibbon, pivot, hostAnimName);
        return dialog;
    }

}
