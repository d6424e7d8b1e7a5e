// Stand-in for LeanTween's LTDescr: one tween (or delayed call) and its settings. The tween waits
// its delay, then runs for its time on the frame loop (scaled time unless told to ignore the time
// scale), applying the eased ratio each frame (onUpdate gets the eased value between from and to),
// and calls back when done.
using System;
using UnityEngine;

public class LTDescr
{
	private static int lastId;

	internal readonly GameObject target;
	internal readonly bool hasTarget;
	internal bool removed;
	internal float valueFrom, valueTo = 1f;
	private readonly float time;
	private float delay, passed, overshoot = 1f;
	private bool started, paused, unscaled, pingPong, backwards;
	private LeanTweenType ease = LeanTweenType.linear;
	private AnimationCurve curve;
	private Action begin, onStart, onComplete;
	private Action<float> apply, onUpdate;

	internal LTDescr(GameObject target, float time, Action begin, Action<float> apply)
	{
		this.target = target;
		hasTarget = !ReferenceEquals(target, null);
		this.time = time;
		this.begin = begin;
		this.apply = apply;
		// Ids here simply count up from 1 and are never reused, whereas LeanTween packs a pooled
		// slot index and a reuse counter into each tween's id.
		id = ++lastId;
	}

	public int id { get; private set; }

	public LTDescr setDelay(float delay) { this.delay = delay; return this; }

	public LTDescr setEase(LeanTweenType ease) { this.ease = ease; return this; }

	public LTDescr setEase(AnimationCurve curve) { ease = LeanTweenType.animationCurve; this.curve = curve; return this; }

	public LTDescr setOvershoot(float overshoot) { this.overshoot = overshoot; return this; }

	public LTDescr setLoopPingPong() { pingPong = true; return this; }

	public LTDescr setIgnoreTimeScale(bool ignore) { unscaled = ignore; return this; }

	public LTDescr setUseEstimatedTime(bool useEstimatedTime) { unscaled = useEstimatedTime; return this; }

	public LTDescr setOnStart(Action onStart) { this.onStart = onStart; return this; }

	public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }

	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

	internal void Pause() { paused = true; }

	// Advances the tween by one frame; returns true once it has finished (or lost its object).
	internal bool Step()
	{
		if (hasTarget && target == null)
			return true;
		if (paused)
			return false;
		float dt = unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!started)
		{
			delay -= dt;
			if (delay > 0f)
				return false;
			dt = -delay;
			started = true;
			if (begin != null) begin();
			if (onStart != null) onStart();
		}
		passed += dt;
		float ratio = time > 0f ? Mathf.Min(passed / time, 1f) : 1f;
		Apply(backwards ? 1f - ratio : ratio);
		if (ratio < 1f)
			return false;
		if (pingPong)
		{
			passed = time > 0f ? passed - time : 0f;
			backwards = !backwards;
			return false;
		}
		return true;
	}

	internal void Complete()
	{
		if (onComplete != null) onComplete();
	}

	private void Apply(float ratio)
	{
		float eased = ease == LeanTweenType.animationCurve && curve != null ? curve.Evaluate(ratio) : Ease(ease, ratio, overshoot);
		if (apply != null) apply(eased);
		if (onUpdate != null) onUpdate(valueFrom + (valueTo - valueFrom) * eased);
	}

	internal static float Ease(LeanTweenType type, float t, float overshoot)
	{
		const float pi = Mathf.PI;
		float back = 1.70158f * overshoot, backInOut = back * 1.525f;
		switch (type)
		{
			case LeanTweenType.easeInQuad: return t * t;
			case LeanTweenType.easeOutQuad: return 1f - Pow(1f - t, 2);
			case LeanTweenType.easeInOutQuad: return InOut(t, 2);
			case LeanTweenType.easeInCubic: return t * t * t;
			case LeanTweenType.easeOutCubic: return 1f - Pow(1f - t, 3);
			case LeanTweenType.easeInOutCubic: return InOut(t, 3);
			case LeanTweenType.easeInQuart: return Pow(t, 4);
			case LeanTweenType.easeOutQuart: return 1f - Pow(1f - t, 4);
			case LeanTweenType.easeInOutQuart: return InOut(t, 4);
			case LeanTweenType.easeInQuint: return Pow(t, 5);
			case LeanTweenType.easeOutQuint: return 1f - Pow(1f - t, 5);
			case LeanTweenType.easeInOutQuint: return InOut(t, 5);
			case LeanTweenType.easeInSine: return 1f - Mathf.Cos(t * pi / 2f);
			case LeanTweenType.easeOutSine: return Mathf.Sin(t * pi / 2f);
			case LeanTweenType.easeInOutSine: return -(Mathf.Cos(pi * t) - 1f) / 2f;
			case LeanTweenType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * t - 10f);
			case LeanTweenType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case LeanTweenType.easeInOutExpo:
				if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
				return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
			case LeanTweenType.easeInCirc: return 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - t * t));
			case LeanTweenType.easeOutCirc: return Mathf.Sqrt(Mathf.Max(0f, 1f - Pow(t - 1f, 2)));
			case LeanTweenType.easeInOutCirc:
				return t < 0.5f ? (1f - Mathf.Sqrt(Mathf.Max(0f, 1f - Pow(2f * t, 2)))) / 2f
					: (Mathf.Sqrt(Mathf.Max(0f, 1f - Pow(-2f * t + 2f, 2))) + 1f) / 2f;
			case LeanTweenType.easeInBounce: return 1f - BounceOut(1f - t);
			case LeanTweenType.easeOutBounce: return BounceOut(t);
			case LeanTweenType.easeInOutBounce:
				return t < 0.5f ? (1f - BounceOut(1f - 2f * t)) / 2f : (1f + BounceOut(2f * t - 1f)) / 2f;
			case LeanTweenType.easeInBack: return (back + 1f) * t * t * t - back * t * t;
			case LeanTweenType.easeOutBack: return 1f + (back + 1f) * Pow(t - 1f, 3) + back * Pow(t - 1f, 2);
			case LeanTweenType.easeInOutBack:
				return t < 0.5f ? Pow(2f * t, 2) * ((backInOut + 1f) * 2f * t - backInOut) / 2f
					: (Pow(2f * t - 2f, 2) * ((backInOut + 1f) * (t * 2f - 2f) + backInOut) + 2f) / 2f;
			case LeanTweenType.easeInElastic:
				if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
				return -Mathf.Pow(2f, 10f * t - 10f) * Mathf.Sin((10f * t - 10.75f) * 2f * pi / 3f);
			case LeanTweenType.easeOutElastic:
				if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
				return Mathf.Pow(2f, -10f * t) * Mathf.Sin((10f * t - 0.75f) * 2f * pi / 3f) + 1f;
			case LeanTweenType.easeInOutElastic:
				if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
				float s = Mathf.Sin((20f * t - 11.125f) * 2f * pi / 4.5f);
				return t < 0.5f ? -(Mathf.Pow(2f, 20f * t - 10f) * s) / 2f : Mathf.Pow(2f, -20f * t + 10f) * s / 2f + 1f;
			case LeanTweenType.easeSpring:
				return (Mathf.Sin(t * pi * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
			default: return t;
		}
	}

	private static float Pow(float t, int n)
	{
		float r = 1f;
		for (int i = 0; i < n; i++) r *= t;
		return r;
	}

	private static float InOut(float t, int n) => t < 0.5f ? Pow(2f, n - 1) * Pow(t, n) : 1f - Pow(-2f * t + 2f, n) / 2f;

	private static float BounceOut(float t)
	{
		const float n = 7.5625f, d = 2.75f;
		if (t < 1f / d) return n * t * t;
		if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
		if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
		t -= 2.625f / d;
		return n * t * t + 0.984375f;
	}
}
