/*
 * Scene-level menu holder that starts hidden and shows its tween menu on request. Close plays the
 * menu's close animation and then deactivates it.
 */
using Welrinor;

using UnityEngine;


public class MenuButtonsUI : WelrinorSingletonSafe<MenuButtonsUI>
{
    public TweenMe menu;
    void Awake()
    {
        base.Awake();
        Hide();
    }

    public void Show()
    {
        // this != null guards calls on a destroyed component, and Show skips a menu that is
        // already active.
        if (this != null && !menu.isActiveAndEnabled)
        {
            menu.Show();
        }
    }

    public void Hide()
    {
        if ( this != null && menu != null && menu.gameObject != null){
            
            menu.gameObject.SetActive(false);
        }
    }

    public void Close()
    {
        if(this != null){
            menu.Close(()=>Hide());
        }
    }
}
