using UnityEngine;

/// <summary>
/// One row of a scrollable list: an icon and its text.
/// </summary>
public class ScrollableItem
{
    public Sprite sprite;
    public string text;
}
