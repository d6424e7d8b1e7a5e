/*
 * A tab header that passes its click to its manager and, when told which tab is selected, swaps
 * its sprite and size to show the selected or unselected state.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
public class TabButton : WelrinorButtonBase
{
    public ThemeUI.TabType me; 
    public ThemeUI manager;
    public Sprite selected;
    public Sprite unselected;

    private Image img;
    void Awake() {
        base.Awake();
        img = GetComponent<Image>();
    }

    protected override void OnClick()
    {
        base.OnClick();
        manager.TabClicked(me);
    }

    public void TabValueChanged(ThemeUI.TabType selectedType)
    {
        // Runs Awake by hand if it has not run yet, so img is cached before it is used.
        if (img == null)
            Awake();
        if (selectedType == me)
        {
            // Moving it last makes the selected tab draw over its siblings.
            transform.SetAsLastSibling();
            img.sprite = selected;

            GetComponent<RectTransform>().sizeDelta = new Vector2(200,150);
        }
        else
        {
            img.sprite = unselected;

            GetComponent<RectTransform>().sizeDelta = new Vector2(175,130);
        }
    }
}
