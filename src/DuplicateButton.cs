/*
 * A button that, after its own click, also fires another button's click, either at once or after a
 * delay.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
[RequireComponent(typeof(Button))]
public class DuplicateButton : WelrinorButtonInteractable
{
	public WelrinorButtonInteractable dupButton;
	public bool addDelay;

	[SerializeField]
	private bool timeIndependent = false;
	[SerializeField]
	private float delayTime = 0.5f;

	override protected void OnClick ()
	{
		base.OnClick ();
		if (addDelay)
		{
			// With timeIndependent set, the delay uses real time and ignores Time.timeScale.
			LeanTween.delayedCall (gameObject, delayTime , ()=>{
				Fire();	
			}).setUseEstimatedTime(timeIndependent);
		}
		else
		{
			Fire ();
		}
	}

	void Fire ()
	{
		// The target is checked when it fires, so a button that turned non-interactable during the
		// delay is skipped.
		if (dupButton != null && dupButton.IsInteractable) {
			dupButton.FireClick ();
		}
	}
}
