/*
 * Holds shared bubble sprite arrays and a backlight color behind a singleton accessor.
 */
using UnityEngine;
using Welrinor;

public class BubbleHolder : WelrinorSingletonSafe<BubbleHolder>
{
    public Color BACKLIGHT_COLOR = new Color(0.5f, 0.5f, 0.5f, 0.9f);
    public Sprite[] BubbleSprites;
    public Sprite[] BlankBubbleSprites;
    public Sprite[] BubbleHighlightSprites;

}
