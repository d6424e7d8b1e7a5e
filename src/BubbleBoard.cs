/*
 * The board: the bubbles placed on it are its children.
 */
using System.Collections.Generic;
using UnityEngine;

public class BubbleBoard : MonoBehaviour
{
    public List<Bubble> getBubbleList()
    {
        return new List<Bubble>(GetComponentsInChildren<Bubble>());
    }
}
