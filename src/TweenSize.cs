/*
 * Animates one dimension of a RectTransform's sizeDelta between start (hidden) and final (shown).
 * Opening uses a spring ease and closing a linear one. Awake snaps to start, and Show and Hide
 * call Awake themselves when the RectTransform is not cached yet. With tweenOnEnable set, enabling
 * animates open and disabling snaps closed.
 */
using UnityEngine;
using System;
using Welrinor;

public class TweenSize : MonoBehaviour {

	public int final;
	public int start;
	public float time;
	public enum ToTween { Width, Height };
	public ToTween toTween;

	public bool tweenOnEnable;

	private RectTransform rt;

	public void Awake () {

		rt = GetComponent<RectTransform>();
		SetVal(start);
	}


	void OnEnable() {

		if (tweenOnEnable) {
			Show(true);
		}
	}

	void OnDisable() {

		if (tweenOnEnable) {
			Hide(false);
		}
	}

	public void Initialize() {
		Awake();
	}

	public void ShowAnimated() {
		Show(true);
	}

	public void HideAnimated() {
		Hide(true);
	}

	/// <summary>
	/// Visible means the size differs from start, so a tween in progress in either direction counts
	/// as visible.
	/// </summary>
	public bool IsVisible() {

		if (this != null) {

			if (toTween == ToTween.Width) {
				return rt.sizeDelta.x != start;

			} else if (toTween == ToTween.Height) {
				return rt.sizeDelta.y != start;
			}

		}

		return false;

	}



	void SetVal(float val) {

		if (this != null) {

			if (toTween == ToTween.Width) {
				rt.sizeDelta = new Vector2(val, rt.sizeDelta.y);

			} else if (toTween == ToTween.Height) {
				rt.sizeDelta = new Vector2(rt.sizeDelta.x, val);
			}
		}
	}


	/// <summary>
	/// Returns the tween duration, or 0 when applied at once, so callers can wait for it. The
	/// animated path always runs from start, not from the current size.
	/// </summary>
	public float Show(bool animate = false, Action onComplete = null) {

		LeanTween.cancel(this.gameObject);

		// Show can be called before Awake has run.
		if (rt == null) {
			Awake();
		}

		if (animate) {

			LeanTween.value(this.gameObject, (val) => {
				SetVal(val);
			}, start, final, time).setUseEstimatedTime(true).setEase(LeanTweenType.easeSpring).setOnComplete ( () => {

				if (onComplete != null) {
					onComplete();
				}

			});

			return time;

		} else {
			SetVal(final);

			if (onComplete != null) {
				onComplete();
			}

			return 0;
		}


	}

	/// <summary>
	/// Mirrors Show, running from final back to start with a linear ease.
	/// </summary>
	public float Hide(bool animate = false, Action onComplete = null) {

		LeanTween.cancel(this.gameObject);

		if (rt == null) {
			Awake();
		}

		if (animate) {

			LeanTween.value(this.gameObject, (val) => {
				SetVal (val);
			}, final, start, time).setUseEstimatedTime(true).setEase(LeanTweenType.linear).setOnComplete ( () => {

				if (onComplete != null) {
					onComplete();
				}
			});

			return time;

		} else {
			SetVal(start);

			if (onComplete != null) {
				onComplete();
			}

			return 0;
		}
	}
}
