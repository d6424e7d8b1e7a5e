/*
 * Popup inviting the player to log in with Facebook. On enable it fills four labels from localized
 * strings, two of them formatted with 25 and 1. It closes itself once FacebookManager reports a
 * valid login.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using Welrinor;

public class FBConnectUI : WelrinorSingletonSafe<FBConnectUI>
{
    [SerializeField]
    PlaneTweener themePlane;

    [SerializeField]
    WelrinorText coinText;
    [SerializeField]
    WelrinorText lifeText;
    [SerializeField]
    WelrinorText backText;
    [SerializeField]
    WelrinorText friendText;


    void Awake()
    {
        base.Awake();

        themePlane.gameObject.SetActive( false );

        // Removing the handler before adding it keeps a single subscription if Awake runs again.
        FacebookManager.OnLogin -= Check;
        FacebookManager.OnLogin += Check;
    }

    void OnEnable()
    {
        coinText.Set( TextStrings.GetFmt( Google2u.Localization.rowIds.ID_FBCONNECT_COIN , 25    ) );
        lifeText.Set( TextStrings.GetFmt( Google2u.Localization.rowIds.ID_FBCONNECT_LIFE , 1     ) );
        backText.Set( TextStrings.Get   ( Google2u.Localization.rowIds.ID_FBCONNECT_BACKUP      ) );
        friendText.Set( TextStrings.Get ( Google2u.Localization.rowIds.ID_FBCONNECT_FRIENDS     ) );
    }

    void OnDestroy()
    {
        // Unsubscribing stops the static event from reaching this popup after it is destroyed.
        FacebookManager.OnLogin -= Check;
    }

    public void Show()
    {
        themePlane.Show( null );
    }

    public void Close()
    {
        themePlane.Close();
    }

    public void FbLogin()
    {
        WelrinorSingleton<FacebookManager>.Instance.Login();
    }

    void Check()
    {
        // Unity's null test catches a destroyed popup still reached through the event.
        if ( this == null )
            return;
        
        if ( WelrinorSingleton<FacebookManager>.Instance.IsValidLogin )
            Close();
    }

}
