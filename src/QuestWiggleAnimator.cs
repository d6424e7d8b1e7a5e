/*
 * Runs a wiggle animation while the active quest is completed but not yet awarded and at least
 * level 15 is unlocked.
 */
using Welrinor;
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class QuestWiggleAnimator : WelrinorUpdater
{
    Animation anim;
    bool isAnimating;
	void Awake ()
    {
        anim = GetComponent<Animation>();
        anim.enabled = false;
        isAnimating = false;
	}
	
	protected override void WelrinorUpdate()
    {
        base.WelrinorUpdate();
        isAnimating = WelrinorSingleton<WelrinorQuestManager>.Instance.ActiveQuest.IsCompleted() &&
                        !WelrinorSingleton<WelrinorQuestManager>.Instance.ActiveQuest.IsAwarded &&
                        !(WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked < 15);
        // Acts only when the state changes; when stopping, scale and rotation are reset so the
        // object is not left mid-wiggle.
        if(isAnimating != anim.enabled)
        {
            anim.enabled = isAnimating;
            if (!isAnimating)
            {
                anim.transform.localScale = Vector3.one;
                anim.transform.rotation = Quaternion.Euler(Vector3.zero);
            }
        }
	}
}
