using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The view of one ScrollableItem row: its icon and its text. Headers placed in the list are rows
/// of the same kind, set in the scene.
/// </summary>
public class ScrollableItemUI : MonoBehaviour
{
    public Image icon;
    public WelrinorText text;

    public void Set(ScrollableItem item)
    {
        if (icon != null)
            icon.sprite = item.sprite;

        if (text != null)
            text.Set(item.text);
    }
}
