/*
 * Keeps a button unclickable until a given delay after a click handler has been bound to it.
 */
using System;
using UnityEngine;
using Welrinor;

public class ButtonEventBinder : MonoBehaviour
{
    [SerializeField]
    private WelrinorButtonInteractable button;

    private void Start()
    {
        button.IsInteractable = false;
    }

    public void BindEvent(Action onClick, float dealyEnableDuataion)
    {
        button.IsInteractable = false;

        // The call is tied to this object and runs on unscaled time, so it fires even while time
        // scale is zero; the null check skips a destroyed binder.
        LeanTween.delayedCall(gameObject, dealyEnableDuataion, () =>
        {
            if (this != null)
            {
                button.IsInteractable = true;
                button.gameObject.SetActive(true);
            }
        }).setUseEstimatedTime(true);
        // Handlers added by earlier calls stay attached.
        button.AddOnClick(onClick);
    }
}
