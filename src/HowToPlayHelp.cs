/*
 * Singleton help panel that starts hidden. ShowAction refreshes its text, turns on the bird help
 * object, stores a callback and animates the panel in through its PlaneTweener. Close runs that
 * callback once the close animation ends.
 */
using UnityEngine;
using System;
using Google2u;
using Welrinor;

public class HowToPlayHelp : WelrinorSingletonSafe<HowToPlayHelp>
{

    public enum HelpStyle
    {
        BirdHelp = 0,
    }
    public PlaneTweener myTweener;
    private System.Action onClose;

    public GameObject birdHelp;
    public G2UText howToPlay;

    void Awake()
    {
        base.Awake();
        myTweener.gameObject.SetActive(false);
    }

    public void Show()
    {
        ShowAction(null, null);
    }

    public void ShowAction(System.Action onClose, ImageBlinker toShow = null)
    {
        this.howToPlay.Refresh();

        this.birdHelp.SetActive(true);

        // Each call replaces the stored onClose, so only the latest caller is notified by Close.
        this.onClose = onClose;
        myTweener.Show();
    }

    public void Close()
    {
        myTweener.Close(() =>
        {
            // Guards against the panel being destroyed before the close tween finishes.
            if (this != null && onClose != null)
            {
                onClose();
            }
        }
        );
    }


}
