/*
 * Keeps the listed animators off after the object is enabled and turns them on again after delay
 * seconds.
 */
using UnityEngine;

public class DelayedAnimator : MonoBehaviour {

	public Animator[] animators;
	public float delay = 1f;

	void OnEnable()
	{
		Deactivate ();

		// Cancels any delayed call still pending, so only one Activate is scheduled per enable.
		OnDisable ();
		LeanTween.delayedCall (gameObject, delay, Activate);
	}

	void OnDisable()
	{
		LeanTween.cancel (gameObject);
		Deactivate ();
	}

	void Deactivate ()
	{
		foreach (Animator anim in animators) {
			if (anim != null) {
				anim.enabled = false;
			}
		}
	}

	void Activate ()
	{
		foreach (Animator anim in animators) {
			if (anim != null) {
				anim.enabled = true;
				// Toggling the object off and on restarts each animator from its default state.
				anim.gameObject.SetActive (false);
				anim.gameObject.SetActive (true) ;
			}
		}
	}
}
