/*
 * Forwards an animation event's integer id to the onAnimationEnd callback, if one is assigned.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class AnimationEventListener : MonoBehaviour
{
    public Action<int> onAnimationEnd;

    public void AnimationEvent(int id)
    {
        if (onAnimationEnd != null)
        {
            onAnimationEnd(id);
        }
    }
}
