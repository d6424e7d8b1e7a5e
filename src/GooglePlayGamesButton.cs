/*
 * Toggles a menu on click once the player is connected. While not connected, a click only starts
 * the connection and leaves the menu untouched. isShowing records the last Show or Hide request,
 * even when no menu is assigned.
 */
using Welrinor;
using UnityEngine;

public class GooglePlayGamesButton : WelrinorButtonInteractable
{
    [SerializeField]
    private TweenMe googleGamesMenu;

    private bool isShowing;

    void Awake()
    {
        base.Awake();

        googleGamesMenu.gameObject.SetActive(false);
        isShowing = false;
    }

    protected override void OnClick()
    {
        base.OnClick();

        LoginManager ls = WelrinorSingleton<LoginManager>.Instance;
        // The first click while disconnected only connects, so a further click is needed to open
        // the menu.
        if (!ls.IsConnected)
        {
            ls.Connect();
            return;
        }

        if (isShowing)
        {
            HideMenu();

        }
        else
        {
            ShowMenu();
        }
    }

    public void HideMenu()
    {
        if (googleGamesMenu != null)
        {
            googleGamesMenu.CloseDisable();
        }

        isShowing = false;
    }

    public void ShowMenu()
    {
        if (googleGamesMenu != null)
        {
            googleGamesMenu.Show();
        }

        isShowing = true;
    }




}
