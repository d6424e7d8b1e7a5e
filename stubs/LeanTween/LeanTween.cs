// Stand-in for LeanTween (Dented Pixel): the static calls the game makes. Tweens run on the Unity
// frame loop through a hidden "~LeanTween" object carrying this component, created on the first
// tween (and again after the engine has destroyed it, dropping the tweens of the old one).
// A tween bound to a GameObject ends silently when that object is destroyed or cancelled.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeanTween : MonoBehaviour
{
	/// <summary>
	/// An unbounded list, unlike LeanTween, which keeps a fixed pool of tweens (400 by default
	/// unless LeanTween.init sets another size) and cannot start more once that pool is full.
	/// </summary>
	private static readonly List<LTDescr> tweens = new List<LTDescr>();
	private static LeanTween runner;

	private void Update()
	{
		foreach (LTDescr tween in tweens.ToArray())
		{
			if (tween.removed)
				continue;
			try
			{
				if (!tween.Step())
					continue;
				Remove(tween);
				if (!tween.hasTarget || tween.target != null)
					tween.Complete();
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
		}
	}

	private static LTDescr Add(LTDescr tween)
	{
		if (runner == null)
		{
			tweens.Clear();
			GameObject go = new GameObject("~LeanTween");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<LeanTween>();
		}
		tweens.Add(tween);
		return tween;
	}

	private static void Remove(LTDescr tween)
	{
		tween.removed = true;
		tweens.Remove(tween);
	}

	public static LTDescr delayedCall(float delayTime, Action callback)
	{
		return Add(new LTDescr(null, delayTime, null, null)).setOnComplete(callback);
	}

	public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
	{
		return Add(new LTDescr(gameObject, delayTime, null, null)).setOnComplete(callback);
	}

	public static LTDescr value(GameObject gameObject, float from, float to, float time)
	{
		LTDescr tween = new LTDescr(gameObject, time, null, null);
		tween.valueFrom = from;
		tween.valueTo = to;
		return Add(tween);
	}

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		return value(gameObject, from, to, time).setOnUpdate(callOnUpdate);
	}

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		Vector3 from = Vector3.zero;
		return Add(new LTDescr(gameObject, time, () => from = t.position, r => t.position = from + (to - from) * r));
	}

	public static LTDescr move(GameObject gameObject, LTBezierPath path, float time)
	{
		Transform t = gameObject.transform;
		return Add(new LTDescr(gameObject, time, null, r => t.position = path.Point(r)));
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		Vector3 from = Vector3.zero;
		return Add(new LTDescr(gameObject, time, () => from = t.localPosition, r => t.localPosition = from + (to - from) * r));
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		Vector3 from = Vector3.zero;
		return Add(new LTDescr(gameObject, time, () => from = t.localScale, r => t.localScale = from + (to - from) * r));
	}

	// Turns the local Euler angles the short way round to the given ones.
	public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		Vector3 from = Vector3.zero, delta = Vector3.zero;
		return Add(new LTDescr(gameObject, time, () =>
		{
			from = t.localEulerAngles;
			delta = new Vector3(ShortAngle(to.x - from.x), ShortAngle(to.y - from.y), ShortAngle(to.z - from.z));
		}, r => t.localEulerAngles = from + delta * r));
	}

	public static LTDescr rotateY(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		float from = 0f;
		return Add(new LTDescr(gameObject, time, () => from = t.eulerAngles.y, r =>
		{
			Vector3 e = t.eulerAngles;
			e.y = from + (to - from) * r;
			t.eulerAngles = e;
		}));
	}

	// Fades the alpha of the UI graphic (Image, Text, ...) on the RectTransform's object.
	public static LTDescr alpha(RectTransform rectTransform, float to, float time)
	{
		Graphic graphic = rectTransform.GetComponent<Graphic>();
		float from = 0f;
		return Add(new LTDescr(rectTransform.gameObject, time, () => from = graphic != null ? graphic.color.a : to, r =>
		{
			if (graphic == null)
				return;
			Color c = graphic.color;
			c.a = from + (to - from) * r;
			graphic.color = c;
		}));
	}

	public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
	{
		float from = 0f;
		return Add(new LTDescr(canvasGroup.gameObject, time, () => from = canvasGroup.alpha, r => canvasGroup.alpha = from + (to - from) * r));
	}

	public static void cancel(GameObject gameObject)
	{
		foreach (LTDescr tween in tweens.ToArray())
			if (tween.hasTarget && ReferenceEquals(tween.target, gameObject))
				Remove(tween);
	}

	public static void cancel(int uniqueId)
	{
		LTDescr tween = tweens.Find(t => t.id == uniqueId);
		if (tween != null)
			Remove(tween);
	}

	public static void pause(int uniqueId)
	{
		LTDescr tween = tweens.Find(t => t.id == uniqueId);
		if (tween != null)
			tween.Pause();
	}

	private static float ShortAngle(float degrees)
	{
		degrees %= 360f;
		if (degrees > 180f) degrees -= 360f;
		if (degrees < -180f) degrees += 360f;
		return degrees;
	}
}
