// Stand-in for GUI Animator for Unity UI: the GUIAnim base that the game's GEAnim drives with
// LeanTween, the GUIAnimSystem speed setting and eEaseType. MoveIn plays every enabled "In"
// animation from its out state (local position, Euler angles, scale, alpha) to the state the object
// woke with, then starts the enabled idle loops; MoveOut stops the loops and plays the enabled "Out"
// animations from that state to their out state. The subclass runs each animation over its Time
// and Delay, calling the UpdateByValue callbacks with 0..1 and the Complete ones at the end.
using System;
using UnityEngine;
using UnityEngine.UI;

public enum eEaseType
{
	linear,
	InQuad, OutQuad, InOutQuad,
	InCubic, OutCubic, InOutCubic,
	InQuart, OutQuart, InOutQuart,
	InQuint, OutQuint, InOutQuint,
	InSine, OutSine, InOutSine,
	InExpo, OutExpo, InOutExpo,
	InCirc, OutCirc, InOutCirc,
	InBounce, OutBounce, InOutBounce,
	InBack, OutBack, InOutBack,
	InElastic, OutElastic, InOutElastic
}

[Serializable]
public class GUIAnimSetting
{
	public bool Enable;
	public float Time = 1f;
	public float Delay;
	public eEaseType EaseType;
	// The out state (for a loop, its far end): local position, Euler angles or scale, or alpha in x.
	public Vector3 Value;
}

public abstract class GUIAnim : MonoBehaviour
{
	public GUIAnimSetting m_MoveIn = new GUIAnimSetting(), m_MoveOut = new GUIAnimSetting();
	public GUIAnimSetting m_RotationIn = new GUIAnimSetting(), m_RotationOut = new GUIAnimSetting();
	public GUIAnimSetting m_ScaleIn = new GUIAnimSetting(), m_ScaleOut = new GUIAnimSetting();
	public GUIAnimSetting m_FadeIn = new GUIAnimSetting(), m_FadeOut = new GUIAnimSetting();
	public GUIAnimSetting m_ScaleLoop = new GUIAnimSetting(), m_FadeLoop = new GUIAnimSetting();

	private Vector3 origPosition, origRotation, origScale;
	private bool captured;
	private int pendingIn;

	protected virtual void Awake()
	{
		Capture();
		Anim_Awake();
	}

	protected virtual void Start()
	{
		Anim_Start();
	}

	public abstract void Anim_Awake();
	public abstract void Anim_Start();
	public abstract void Anim_In_Move();
	public abstract void Anim_In_Rotate();
	public abstract void Anim_In_Scale();
	public abstract void Anim_In_Fade();
	public abstract void Anim_Out_Move();
	public abstract void Anim_Out_Rotate();
	public abstract void Anim_Out_Scale();
	public abstract void Anim_Out_Fade();
	public abstract void Anim_Idle_ScaleLoop(float delay);
	public abstract void Anim_Idle_StopScaleLoop();
	public abstract void Anim_Idle_FadeLoop(float delay);
	public abstract void Anim_Idle_StopFadeLoop();

	public void MoveIn()
	{
		Capture();
		pendingIn = Count(m_MoveIn, m_RotationIn, m_ScaleIn, m_FadeIn);
		if (m_MoveIn.Enable) { AnimIn_MoveUpdateByValue(0f); Anim_In_Move(); }
		if (m_RotationIn.Enable) { AnimIn_RotationUpdateByValue(0f); Anim_In_Rotate(); }
		if (m_ScaleIn.Enable) { AnimIn_ScaleUpdateByValue(0f); Anim_In_Scale(); }
		if (m_FadeIn.Enable) { AnimIn_FadeUpdateByValue(0f); Anim_In_Fade(); }
		if (pendingIn == 0)
			StartIdle();
	}

	public void MoveOut()
	{
		Capture();
		if (m_ScaleLoop.Enable) Anim_Idle_StopScaleLoop();
		if (m_FadeLoop.Enable) Anim_Idle_StopFadeLoop();
		if (m_MoveOut.Enable) Anim_Out_Move();
		if (m_RotationOut.Enable) Anim_Out_Rotate();
		if (m_ScaleOut.Enable) Anim_Out_Scale();
		if (m_FadeOut.Enable) Anim_Out_Fade();
	}

	public void AnimIn_MoveUpdateByValue(float v) { transform.localPosition = Lerp(m_MoveIn.Value, origPosition, v); }
	public void AnimIn_RotationUpdateByValue(float v) { transform.localEulerAngles = Lerp(m_RotationIn.Value, origRotation, v); }
	public void AnimIn_ScaleUpdateByValue(float v) { transform.localScale = Lerp(m_ScaleIn.Value, origScale, v); }
	public void AnimIn_FadeUpdateByValue(float v) { SetAlpha(m_FadeIn.Value.x + (1f - m_FadeIn.Value.x) * v); }
	public void AnimOut_MoveUpdateByValue(float v) { transform.localPosition = Lerp(origPosition, m_MoveOut.Value, v); }
	public void AnimOut_RotationUpdateByValue(float v) { transform.localEulerAngles = Lerp(origRotation, m_RotationOut.Value, v); }
	public void AnimOut_ScaleUpdateByValue(float v) { transform.localScale = Lerp(origScale, m_ScaleOut.Value, v); }
	public void AnimOut_FadeUpdateByValue(float v) { SetAlpha(1f + (m_FadeOut.Value.x - 1f) * v); }
	public void ScaleLoopUpdateByValue(float v) { transform.localScale = Lerp(origScale, m_ScaleLoop.Value, v); }
	public void FadeLoopUpdateByValue(float v) { SetAlpha(1f + (m_FadeLoop.Value.x - 1f) * v); }

	public void AnimIn_MoveComplete() { AnimIn_MoveUpdateByValue(1f); InDone(); }
	public void AnimIn_RotationComplete() { AnimIn_RotationUpdateByValue(1f); InDone(); }
	public void AnimIn_ScaleComplete() { AnimIn_ScaleUpdateByValue(1f); InDone(); }
	public void AnimIn_FadeComplete() { AnimIn_FadeUpdateByValue(1f); InDone(); }
	public void AnimOut_MoveComplete() { AnimOut_MoveUpdateByValue(1f); }
	public void AnimOut_RotationComplete() { AnimOut_RotationUpdateByValue(1f); }
	public void AnimOut_ScaleComplete() { AnimOut_ScaleUpdateByValue(1f); }
	public void AnimOut_FadeComplete() { AnimOut_FadeUpdateByValue(1f); }
	public void ScaleLoopComplete() { ScaleLoopUpdateByValue(0f); }
	public void FadeLoopComplete() { FadeLoopUpdateByValue(0f); }

	private void Capture()
	{
		if (captured)
			return;
		captured = true;
		origPosition = transform.localPosition;
		origRotation = transform.localEulerAngles;
		origScale = transform.localScale;
	}

	private void InDone()
	{
		if (pendingIn > 0 && --pendingIn == 0)
			StartIdle();
	}

	private void StartIdle()
	{
		if (m_ScaleLoop.Enable) Anim_Idle_ScaleLoop(m_ScaleLoop.Delay);
		if (m_FadeLoop.Enable) Anim_Idle_FadeLoop(m_FadeLoop.Delay);
	}

	// Alpha goes to the object's CanvasGroup, else to its UI graphic.
	private void SetAlpha(float alpha)
	{
		CanvasGroup group = GetComponent<CanvasGroup>();
		Graphic graphic = GetComponent<Graphic>();
		if (group != null)
			group.alpha = alpha;
		else if (graphic != null)
		{
			Color c = graphic.color;
			c.a = alpha;
			graphic.color = c;
		}
	}

	private static int Count(params GUIAnimSetting[] settings)
	{
		return Array.FindAll(settings, s => s.Enable).Length;
	}

	private static Vector3 Lerp(Vector3 from, Vector3 to, float v)
	{
		return from + (to - from) * v;
	}
}

public class GUIAnimSystem : MonoBehaviour
{
	private static GUIAnimSystem instance;

	// Divides every GUIAnim time and delay.
	public float m_GUISpeed = 1f;

	// The scene's animation system, or a new one when the scene holds none.
	public static GUIAnimSystem Instance
	{
		get
		{
			if (instance == null)
				instance = FindObjectOfType<GUIAnimSystem>();
			if (instance == null)
				instance = new GameObject("GUIAnimSystem").AddComponent<GUIAnimSystem>();
			return instance;
		}
	}

	protected virtual void Awake()
	{
		instance = this;
	}
}
