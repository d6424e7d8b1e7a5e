/*
 * Reports whether the object's vertical viewport position is near the main camera's view, raising
 * VisibilityChanged on the first check and on every later change.
 */
using System;
using Welrinor;
using UnityEngine;
using UnityEngine.UI;

public class MyCamVisibility : MonoBehaviour
{
    public bool isVisbile;
    public Action VisibilityChanged = () => { };
    private bool first = true;

    private void Start()
    {
        first = true;
        // The first check is deferred by one frame through DelayFrame.
        WelrinorSingleton<WelrinorTween>.Instance.DelayFrame(Check);
    }

    public void Check()
    {
        Vector2 vp = Camera.main.WorldToViewportPoint(transform.position);

        // Only y is tested: values between -1.5 and 2 count as visible, which extends well beyond
        // the 0 to 1 screen range.
        ShowMe(-1.5f < vp.y && vp.y < 2f);
    }

    private static Action sq;

    void ShowMe(bool show)
    {
        if (first || isVisbile != show)
        {
            first = false;

            isVisbile = show;

            VisibilityChanged();
        }
    }
}
