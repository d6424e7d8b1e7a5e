/*
 * Runs delayed callbacks and UI fades as coroutines on one persistent singleton, so they keep
 * running after the calling object's scene is unloaded. Delays use real time and ignore
 * Time.timeScale, while the CanvasGroup fade follows scaled Time.time. Callers only need Instance;
 * Initialize does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Welrinor {

	public class WelrinorTween : WelrinorSingleton<WelrinorTween> {

		/// <summary>
		/// Disables the button now and re-enables it after time real seconds; the null checks cover
		/// a button destroyed in the meantime.
		/// </summary>
		public void ButtonInteractable(Button button, float time = 1f) {
			if (button != null) {
				button.interactable = false;
			}
			StartCoroutine (DelayCor (time, () => {
				if (button != null) {
					button.interactable = true;
				}
			}));
		}

		public void Initialize() {
			//not used but override this in the future to precreate any objects
		}

		//Use To call Delay
		public void Delay(float delay, System.Action toAct){
			StartCoroutine(DelayCor(delay, toAct));
		}

		IEnumerator DelayCor(float delay, System.Action onComplete) {
			yield return new WaitForSecondsRealtime(delay);
			if (onComplete != null) {
				onComplete ();
			}
		}


		IEnumerator EnableButton(Button button, float delay) {
			float startTime = Time.realtimeSinceStartup;
			while (Time.realtimeSinceStartup - startTime < delay) {
				yield return null;
			}
		}

		private System.Collections.IEnumerator CrossFadeAlphaCoroutine(CanvasGroup cg, float targetAlpha, float time) {
			float start = Time.time;
			float startingAlpha = cg.alpha;
			do {
				// Progress is clamped to 0..1, so fading from 1 to 0 over 1 second gives alpha 0.5
				// after half a second; the loop runs until alpha equals the target or the group is
				// destroyed.
				float normalisedTime = Mathf.Clamp ((Time.time - start) / time, 0f, 1f);
				if (cg != null) {
					cg.alpha = Mathf.Lerp (startingAlpha, targetAlpha, normalisedTime);
				}
				yield return null;
			} while (cg != null && cg.alpha != targetAlpha);
		}

		//Call This One To Animate
		public void CrossFadeAlpha(CanvasGroup cg, float target = 0f, float time = 1f) {
			if (cg != null) {
				Stop ();
				fadeCoroutine = StartCoroutine (CrossFadeAlphaCoroutine (cg, target, time));
			}
		}

		public void SetAlpha(GameObject go, float target) {
			// A null go applies the change to the singleton's own object; inactive children are
			// left out because GetComponentsInChildren skips them by default.
			Graphic[] graphics = (go != null ? go : gameObject).GetComponentsInChildren<Graphic> ();
			for (int i = 0; i < graphics.Length; i++) {
				graphics [i].color = new Color (graphics [i].color.r, graphics [i].color.g, graphics [i].color.b, target);
			}
		}

		public void CrossFadeAlpha(GameObject gameObject, float target, float animationTime) {
			Graphic[] graphics = gameObject.GetComponentsInChildren<Graphic>();
			for (int i = 0; i < graphics.Length; i++) {
				// Graphic.CrossFadeAlpha animates the CanvasRenderer alpha rather than the Graphic
				// color, and false makes it follow scaled time.
				graphics [i].CrossFadeAlpha (target, animationTime, false);
			}
		}

		private Coroutine fadeCoroutine;

		public void Stop() {
			if (fadeCoroutine != null) {
				StopCoroutine (fadeCoroutine);
				fadeCoroutine = null;
			}
		}

		////////////////////////////////////////////////////////////////////// 
		//////// Frame Delayers
		//////////////////////////////////////////////////////////////////////
		public void DelayFrame(System.Action onComplete) {
			StartCoroutine (DelayFrameCor (onComplete));
		}

		/// <summary>
		/// The callback runs after the current frame finishes rendering, which is sooner than
		/// DelayFrame, whose callback waits for the next frame.
		/// </summary>
		public void DelayEndFrame(System.Action onComplete) {
			StartCoroutine (DelayEndFrameCor (onComplete));
		}

		private IEnumerator DelayFrameCor(System.Action onComplete) {
			yield return null; //delay a frame
			if (onComplete != null) {
				onComplete ();
			}
		}

		private IEnumerator DelayEndFrameCor(System.Action onComplete) {
			yield return new WaitForEndOfFrame ();
			onComplete ();
		}

	}

}
