/*
 * After the base click handling, passes the boost and this button's transform to BoostDialogUI,
 * but only when the boost is unlocked and the dialog exists.
 */
using UnityEngine;

public class TutorialBoostButton : Welrinor.WelrinorButtonInteractable
{
    [SerializeField]
    private BoostType myBoost;

    protected override void OnClick()
    {
        base.OnClick();

        if (UnlockManager.Instance.IsUnlocked(myBoost) && BoostDialogUI.HasInstance)
        {
            BoostDialogUI.Instance.BoostButtonPressed(myBoost, transform);
        }
    }
}
