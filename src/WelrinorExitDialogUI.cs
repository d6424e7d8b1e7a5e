/*
 * Shows a two-button confirmation dialog, with a quit variant that shows panelHost in place of the
 * heart graphic. Initialize fills the fixed buttons and texts, plays the show animation and
 * subscribes to scene changes. Pressing either button, or a scene switch, goes through
 * ButtonClicked, which notifies Closed and destroys the dialog after the close animation.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// General purpose pop-up for modal content
/// </summary>
public class WelrinorExitDialogUI : MonoBehaviour, IWelrinorDialog
{
    public WelrinorText mainText;
    public WelrinorText titleText;
    public Button closeButton;
    public Transform buttonParent;
    public Image icon;
    public Welrinor.DisableWelrinorEscape disableEscape;

    [SerializeField] private Welrinor.WelrinorDialogButton button2;
    [SerializeField] private Welrinor.WelrinorDialogButton button1;
    [SerializeField] private GameObject heartObject;
    [SerializeField] private GameObject panelHost;
    [SerializeField] private GameObject btnClose;

    private PlaneTweener tweener;

    /// <summary>
    /// whenever Close() button is pressed, it will trigger the action
    /// </summary>
    public Action<string> Closed = (a) => { };

    public void SubscribeClosed(Action<string> subscriber)
    {
        Closed += subscriber;
    }

    public void Initialize(string title,
        string text,
        bool showCloseButton,
        string button1Text,
        string button2Text,
        Sprite icon,
        TweenMe.ShowEffect showEffect,
        Welrinor.WelrinorPivot pivot, 
        bool showHeaderHost = false,
        bool isGameQuitPanel = false)
    {
        gameObject.SetActive(true);

        // Escape blocking is on exactly when the close button is hidden.
        disableEscape.enabled = !showCloseButton;
        titleText.Set(title);
        mainText.Set(text);

        if (icon != null)
        {
            this.icon.sprite = icon;
        }

        btnClose.SetActive(showCloseButton);

        // Both buttons share one handler, and subscribers tell them apart by the label text passed
        // back.
        button1.Set(button1Text, ButtonClicked);
        button2.Set(button2Text, ButtonClicked);
        panelHost.SetActive(isGameQuitPanel);
        heartObject.SetActive(!isGameQuitPanel);

        tweener.showEffect = showEffect;

        if (pivot != Welrinor.WelrinorPivot.None)
        {
            GetComponent<RectTransform>().pivot = pivot.ToVector2();
        }

        tweener.Show();
        // Removing before adding keeps a single subscription if Initialize runs more than once on
        // the same instance.
        SceneManager.activeSceneChanged -= CloseExitDialog;
        SceneManager.activeSceneChanged += CloseExitDialog;
    }

    public void CloseExitDialog(Scene current, Scene next)
    {
        // Closed subscribers receive this fixed message rather than a button label.
        ButtonClicked("Scene changed, hence closing the popup");
    }

    public void ButtonClicked(string text)
    {
        WelrinorLog.Dbg("WelrinorDialogUI. Button clicked:" + text);

        Closed(text);

        tweener.Close(() =>
        {
            SceneManager.activeSceneChanged -= CloseExitDialog;
            Destroy(this.gameObject);
        });
    }

    private void Awake()
    {
        tweener = GetComponent<PlaneTweener>();

        gameObject.SetActive(false);
    }

    /// <summary>
    /// The dialog also unsubscribes here because the static SceneManager event would otherwise keep
    /// calling into a destroyed dialog, for example one destroyed without going through
    /// ButtonClicked.
    /// </summary>
    private void OnDestroy()
    {
        SceneManager.activeSceneChanged -= CloseExitDialog;
    }
}
