/*
 * Shows and hides a sprite or text mesh object with LeanTween. It either fades the alpha or scales
 * one or all axes between zero and one. Init caches both renderers and, for the None effect,
 * zeroes both durations; Show and Close call it lazily if Awake has not run yet. Each Show or
 * Close first cancels tweens running on the object, so a new call replaces an old one. The
 * callback runs when the tween ends, or at once when no tween is made.
 */
using UnityEngine;
using System;
using Welrinor;

public class TweenMeNonUI : MonoBehaviour {
	
	public ShowEffect showEffect;
	public ScaleDimension scaleDimension;
	public bool showOnEnable;
	public float showDelay;

	/// <summary>
	/// Passed to setUseEstimatedTime for both the show and the close tweens.
	/// </summary>
	public bool timeIndependent = true;
	public float showTime = 0.4f;
	public float closeTime = 0.3f;

	public LeanTweenType enableTweenType = LeanTweenType.linear;
	public LeanTweenType disableTweenType = LeanTweenType.linear;


	private float origX;
	private Vector2 origLocalPos;
	private Vector2 startingPos;

	private bool isInited = false;
	private SpriteRenderer mySprite;
    private TextMesh myMesh;

	public enum ShowEffect
	{
		None,
		Scale0to1,
		Alpha
	}

	public enum ScaleDimension
	{
		ALL,
		X,
		Y,
		Z
	}


	void Awake() {
		if (!isInited) {
			Init();
		}
	}


	protected virtual void Init() {

		isInited = true;

		mySprite = GetComponent<SpriteRenderer>();
        myMesh = GetComponent<TextMesh> ();

        if (showEffect == ShowEffect.None) {
			showTime = 0f;
			closeTime = 0f;
		}
	}


	void OnEnable() {

		if (this.showOnEnable) {
			Show();
		}
	}


	/// <summary>
	/// Keeps RGB and replaces only alpha on whichever renderers exist. With neither present, the
	/// fade tween runs without a visible change.
	/// </summary>
	void SetMyAlpha(float alpha) 
	{
		if (mySprite != null) {
			mySprite.color = new Color(mySprite.color.r, mySprite.color.g, mySprite.color.b, alpha);
		}

		if (myMesh != null) {
			myMesh.color = new Color(myMesh.color.r, myMesh.color.g, myMesh.color.b, alpha);
		}
	}


	public void Show(Action onComplete = null) {

		// A Show before initialization runs Init and then retries through WelrinorTween.DelayFrame
		// instead of tweening now.
		if (!isInited) {
			Init();
            WelrinorSingleton<WelrinorTween>.Instance.DelayFrame(() => Show(onComplete));
			return;
		}

		this.gameObject.SetActive(true);
		// Cancelling first stops a pending close tween from finishing, and possibly disabling the
		// object, after this show.
		LeanTween.cancel(this.gameObject);

		LTDescr descr = null;
		if (showEffect == ShowEffect.Alpha) {
			SetMyAlpha(0);
			descr = LeanTween.value(gameObject, SetMyAlpha, 0, 1, showTime).setDelay(showDelay);

		} else if (showEffect == ShowEffect.Scale0to1) {
			// The scale tween starts from the collapsed scale. For example, Y gives (1,0,1), so
			// the object grows only vertically.
			gameObject.transform.localScale = GetScale();
			descr = LeanTween.scale(gameObject, Vector3.one, showTime).setDelay(showDelay);
		}

		if (descr != null) {
			// Only Alpha and Scale0to1 get a tween; with None, onComplete is called at once.
			descr.setUseEstimatedTime(timeIndependent).setEase(enableTweenType).setOnComplete ( () => {

				if (onComplete != null) {
					onComplete();
				}

			});
		} else if (onComplete != null) {
			onComplete();
		}
	}


	public void Close() {
		Close(null);
	}

	/// <summary>
	/// The null check covers the object being destroyed before the close tween ends.
	/// </summary>
	public void CloseDisable() 
	{
		Close(() => {
            if (this != null)
            {
                gameObject.SetActive(false);
            }
        });
	}

	public void Close(Action onClose) {



		// Unity's overloaded equality makes this true for a destroyed component, so Close on a
		// destroyed object does nothing.
		if (this == null || gameObject == null) {
			return;
		}

		if (!isInited) {
			Init();
		}


		LeanTween.cancel(this.gameObject);

		LTDescr descr = null;

		if (showEffect == ShowEffect.Alpha) {
			// The fade always starts from 1, whatever the current alpha.
			descr = LeanTween.value(gameObject, SetMyAlpha, 1, 0, closeTime);

		} else if (showEffect == ShowEffect.Scale0to1) {
			gameObject.transform.localScale = Vector3.one;
			descr = LeanTween.scale(gameObject, GetScale(), closeTime);

		}

		if (descr != null) {
			descr.setUseEstimatedTime(timeIndependent).setEase(disableTweenType).setOnComplete (() => {

				if (onClose != null) {
					onClose();
				}

			});
		} else if (onClose != null) {
			onClose();
		}
	}


	/// <summary>
	/// Returns the collapsed scale for the chosen dimension; an unlisted value falls back to one.
	/// </summary>
	Vector3 GetScale() {

		switch (scaleDimension) 
		{
		case ScaleDimension.ALL:
			return Vector3.zero;

		case ScaleDimension.X:
			return new Vector3(0, 1, 1);

		case ScaleDimension.Y:
			return new Vector3(1, 0, 1);

		case ScaleDimension.Z:
			return new Vector3(1, 1, 0);

		default:
			return Vector3.one;
		}
	}
}
