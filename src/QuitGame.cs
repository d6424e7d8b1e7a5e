/*
 * Shows a localized exit confirmation whenever WelrinorEscape reports an escape while this
 * component is enabled, and quits the application when the yes button is chosen. It also holds
 * developer-page links, with OpenDevPage choosing the Amazon link on Amazon builds and the Google
 * Play link otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using Google2u;
using Welrinor;
using ShowEffect = TweenMe.ShowEffect;

public class QuitGame : MonoBehaviour, IEscape
{
    const string APPLE = "https://itunes.apple.com/developer/id0000000000";
    const string WSA = "http://studio.example/games.html";
    const string DEFAULT = "http://studio.example/games.html";
    const string AMAZON = "http://studio.example/games.html";

    static System.Action<string> mt;

    string PLAY_STORE
    {
        get
        {
            // Prefers the developer URL from the downloaded config when a ConfigDownloader exists
            // and the value is non-empty, else falls back to a fixed market search URI.
            if (ConfigDownloader.HasInstance
               && !string.IsNullOrEmpty(ConfigDownloader.Instance.config.setting.GoogleDevUrl))
            {
                return ConfigDownloader.Instance.config.setting.GoogleDevUrl;
            }
            else
            {
                return "market://search?q=pub:ExampleStudio";
            }
        }
    }

    void OpenDevPage()
    {
        Application.OpenURL(WelrinorLibSetting.IsAmazon() ? AMAZON : PLAY_STORE);
    }

    void OnEnable()
    {
        WelrinorEscape.Instance.Add(this);
    }

    void OnDisable()
    {
        // Checks HasInstance so disabling never touches Instance when no escape handler exists.
        if (WelrinorEscape.HasInstance)
            WelrinorEscape.Instance.Remove(this);
    }

    void IEscape.Escaped()
    {
        Close();
    }

    void Close()
    {
        WelrinorDialog.Instance.ShowExitDialog(TextStrings.Get(Localization.rowIds.ID_EXIT_DIALOG), "Beach Pop",
                  TextStrings.Get(Localization.rowIds.ID_YES), TextStrings.Get(Localization.rowIds.ID_NO), false, SpriteLoader.Instance.others.warningIcon, ShowEffect.Scale0to1, WelrinorPivot.None, false, true).Closed += (buttonText) =>
        {
            // The dialog reports the pressed button by its text, so it is matched against the same
            // localized strings used to build the buttons.
            if (buttonText == TextStrings.Get(Localization.rowIds.ID_YES)) //quit the game
            {
                WelrinorLog.Info("Quitting Application");
                Application.Quit();
            }
            else if (buttonText == TextStrings.Get(Localization.rowIds.ID_NO))
            {
                WelrinorLog.Info("No button clicked. Closing popup.");
            }
            else
            {
                //warning: other button clicked!
                WelrinorLog.Info("Quit Game: Closed with button Text = " + buttonText);
            }
        };
    }
}
