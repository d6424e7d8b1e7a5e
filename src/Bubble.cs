/*
 * A bubble of the board or the cannon. ID is its current kind (a colour, or one of BubbleIds);
 * originalId is the kind it was placed with.
 */
using UnityEngine;

public class Bubble : MonoBehaviour
{
    public static float BUBBLE_RADIUS = 0.3f;

    public int ID;
    public int originalId;

    public void SetBubbleColor(int id)
    {
        ID = id;
    }

    public void UpdateRenderingOrder(int sortingOrder)
    {
        foreach (SpriteRenderer r in GetComponentsInChildren<SpriteRenderer>())
        {
            r.sortingOrder = sortingOrder;
        }
    }
}
