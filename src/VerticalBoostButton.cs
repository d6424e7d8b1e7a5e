/*
 * Toggle button that opens and closes a TweenSize panel. Check derives its state from the panel's
 * visibility: while the panel is open it turns off gameplay touch, shows the close button and
 * swaps the icon.
 */
using Welrinor;
using UnityEngine;
using DG.Tweening;
using Google2u;
using UnityEngine.UI;

public class VerticalBoostButton : WelrinorButtonInteractable
{
    private GameplayController controller { get { return WelrinorSingletonScene<GameplayController>.Instance; } }
    public TweenSize myTweener;

    public GameObject closeButton;
    public Image icon;
    public Sprite open;
    public Sprite close;

    public bool IsVisible { get { return myTweener != null && myTweener.gameObject.activeInHierarchy; } }

    void Awake()
    {
        base.Awake();

        this.myTweener.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        base.OnEnable();
        Check();
    }

    void Check()
    {
        // Check also runs from a tween callback, after which the button may already be destroyed.
        if (this == null)
            return;
        
        controller.IsGameTouchActive = !IsVisible;
        closeButton.SetActive(IsVisible);
        icon.sprite = IsVisible ? close : open;
    }

    protected override void OnClick()
    {
        base.OnClick();

        // Closing sets the open icon at once, but Check runs only after the hide tween deactivates
        // the panel, so game touch stays off until then.
        if (myTweener.gameObject.activeInHierarchy)
        {
            myTweener.Hide(true, () =>
            {
                if (this == null)
                    return;

                myTweener.gameObject.SetActive(false);
                Check();
            });
            icon.sprite = open;
        }

        else
        {
            myTweener.gameObject.SetActive(true);  
            myTweener.ShowAnimated();
            Check();
        }
    }
}
