/*
 * A button that plays Animator triggers for help, happy and normal states and can show an arrow
 * prefab next to it. Start uses animation transitions when the user setting enables animations.
 * Otherwise it uses color tint and disables the Animator, so later triggers are skipped by the
 * isActiveAndEnabled checks.
 */
using Welrinor;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator), typeof(Button))]
public class WelrinorButtonAnimated : WelrinorButtonInteractable
{
	public enum Mode
	{
		UP,
		DOWN,
		NONE
	}

	public Mode mode;
	public GameObject arrowPrefab;
    public RuntimeAnimatorController buttonController;
    public bool IsHappyOnEnable = false;

	Animator anim;
	GameObject helpArrow;

	new void Awake()
	{
		base.Awake();

	    anim = GetComponent<Animator>();
	}

	void Start()
	{
        if (WelrinorSingleton<WelrinorSetting>.Instance.userSetting.animationOn)
        {
            anim.enabled = true;
            button.transition = Selectable.Transition.Animation;
        }
        else
        {
            button.transition = Selectable.Transition.ColorTint;
            anim.enabled = false;
        }
	}

	public void ShowHelp(bool anim = true)
	{
		// The parameter shadows the field, so the Animator is reached through this.anim.
		if (anim && this.anim.isActiveAndEnabled)
		{
			this.anim.SetTrigger("Help");
		}

		// The arrow is built once and reused; Mode.NONE never creates one.
		if (helpArrow == null && mode != Mode.NONE)
		{
			helpArrow = Instantiate(arrowPrefab);

			helpArrow.transform.SetParent(transform, false);

			var rect = helpArrow.GetComponent<RectTransform>();

			// The pivot sits at the arrow's top. UP anchors it at the button's bottom centre; DOWN
			// rotates it 180 degrees and anchors it at the top centre.
			rect.pivot = new Vector2(0.5f, 1f);

			if (mode == Mode.UP)
			{
				rect.anchorMin = new Vector2(0.5f, 0);
				rect.anchorMax = new Vector2(0.5f, 0);
			}
			else if (mode == Mode.DOWN)
			{
				rect.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
				rect.anchorMin = new Vector2(0.5f, 1);
				rect.anchorMax = new Vector2(0.5f, 1);
			}
		}

		if (helpArrow != null)
		{
			helpArrow.SetActive(true);
		}
	}

    void OnEnable()
    {
        base.OnEnable();

        if (IsHappyOnEnable)
        {
            ShowHappy();
        }
    }

	public void ShowHappy()
	{
        // Unity's bool conversion also treats a destroyed Animator as false.
        if (anim && anim.isActiveAndEnabled)
        {
            anim.SetTrigger("Happy");
        }
	}

	public void HideHelp()
	{
        if (anim && anim.isActiveAndEnabled)
		{
			anim.SetTrigger("Normal");
		}

		if (helpArrow != null)
		{
			helpArrow.SetActive(false);
		}
	}
}
