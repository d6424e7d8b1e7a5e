/*
 * Drives the GUIAnim move, rotate, scale and fade transitions with LeanTween value tweens instead
 * of per-frame code. Each In or Out override tweens a float from 0 to 1, passes every eased value
 * to the matching UpdateByValue callback inherited from GUIAnim, and calls the matching Complete
 * callback at the end. Durations and delays are the per-animation settings divided by the global
 * m_GUISpeed on GUIAnimSystem.Instance, and the easing comes from LeanTweenEaseType. The two idle
 * loops store their tween ids in nullable fields, so the stop methods can cancel just that loop,
 * while OnDisable cancels every tween on the object.
 */
using UnityEngine;

public class GEAnim : GUIAnim {

    /// <summary>
    /// Id of the running ping-pong scale loop, or null when none has been started or it has been
    /// stopped. Cancelling by this id stops only the loop and leaves any in or out tween on the
    /// same object running.
    /// </summary>
    private int? m_LeanTweenScaleLoop = null;
    /// <summary>
    /// Holds the fade loop's id from Anim_Idle_FadeLoop, used the same way as the scale-loop id.
    /// </summary>
    private int? m_LeanTweenFadeLoop = null;

	public override void Anim_Awake ()
    {
	}

    public override void Anim_Start()
    {
    }

    void OnDisable()
    {
        // Disabling stops this object's coroutines and then every LeanTween tween bound to
        // gameObject, including both idle loops, so none of them keeps driving the object while it
        // is inactive.
        StopAllCoroutines();
        LeanTween.cancel(gameObject);
    }

    void Update()
    {
    }

    // Move-In
    public override void Anim_In_Move()
    {
        // The tween animates a plain float rather than the transform, so the update callback
        // receives the eased fraction from 0 to 1. Time and delay are both divided by m_GUISpeed:
        // with Time 1, Delay 0.4 and speed 2, the move waits 0.2 s and lasts 0.5 s. m_GUISpeed has
        // to be above zero for a finite duration. setUseEstimatedTime(true) makes LeanTween count
        // real time, so the tween keeps running when Time.timeScale is 0.
        LeanTween.value(gameObject, AnimIn_MoveUpdateByValue, 0f, 1f, m_MoveIn.Time / GUIAnimSystem.Instance.m_GUISpeed).setDelay(m_MoveIn.Delay / GUIAnimSystem.Instance.m_GUISpeed).setEase(LeanTweenEaseType(m_MoveIn.EaseType)).setOnComplete(AnimIn_MoveComplete).setUseEstimatedTime(true);
    }

    // Rotation-In
    public override void Anim_In_Rotate()
    {
        // Uses the move-in scheme with the m_RotationIn settings. AnimIn_RotationComplete runs
        // once the fraction reaches 1.
        LeanTween.value(gameObject, AnimIn_RotationUpdateByValue, 0f, 1f, m_RotationIn.Time / GUIAnimSystem.Instance.m_GUISpeed).setDelay(m_RotationIn.Delay / GUIAnimSystem.Instance.m_GUISpeed).setEase(LeanTweenEaseType(m_RotationIn.EaseType)).setOnComplete(AnimIn_RotationComplete).setUseEstimatedTime(true);
    }

    // Scale-In
    public override void Anim_In_Scale()
    {
        // With an overshooting ease such as OutBack or OutElastic, the fraction passed to
        // AnimIn_ScaleUpdateByValue briefly goes past 1 before it settles.
        LeanTween.value(gameObject, AnimIn_ScaleUpdateByValue, 0f, 1f, m_ScaleIn.Time / GUIAnimSystem.Instance.m_GUISpeed).setDelay(m_ScaleIn.Delay / GUIAnimSystem.Instance.m_GUISpeed).setEase(LeanTweenEaseType(m_ScaleIn.EaseType)).setOnComplete(AnimIn_ScaleComplete).setUseEstimatedTime(true);
    }

    // Fade-In
    public override void Anim_In_Fade()
    {
        LeanTween.value(gameObject, AnimIn_FadeUpdateByValue, 0f, 1f, m_FadeIn.Time / GUIAnimSystem.Instance.m_GUISpeed).setDelay(m_FadeIn.Delay / GUIAnimSystem.Instance.m_GUISpeed).setEase(LeanTweenEaseType(m_FadeIn.EaseType)).setOnComplete(AnimIn_FadeComplete).setUseEstimatedTime(true);
    }

    // Move-Out
    public override void Anim_Out_Move()
    {
        // Out tweens also run from 0 to 1. Turning that rising fraction into a change from the
        // shown state to the hidden state is left to the AnimOut_ callbacks.
        LeanTween.value(gameObject, AnimOut_MoveUpdateByValue, 0f, 1f, m_MoveOut.Time / GUIAnimSystem.Instance.m_GUISpeed).setDelay(m_MoveOut.Delay / GUIAnimSystem.Instance.m_GUISpeed).setEase(LeanTweenEaseType(m_MoveOut.EaseType)).setOnComplete(AnimOut_MoveComplete).setUseEstimatedTime(true);
    }

    // Rotation-Out
    public override void Anim_Out_Rotate()
    {
        LeanTween.value(gameObject, AnimOut_RotationUpdateByValue, 0f, 1f, m_RotationOut.Time / GUIAnimSystem.Instance.m_GUISpeed).setDelay(m_RotationOut.Delay / GUIAnimSystem.Instance.m_GUISpeed).setEase(LeanTweenEaseType(m_RotationOut.EaseType)).setOnComplete(AnimOut_RotationComplete).setUseEstimatedTime(true);
    }

    // Scale-Out
    public override void Anim_Out_Scale()
    {
        LeanTween.value(gameObject, AnimOut_ScaleUpdateByValue, 0f, 1f, m_ScaleOut.Time / GUIAnimSystem.Instance.m_GUISpeed).setDelay(m_ScaleOut.Delay / GUIAnimSystem.Instance.m_GUISpeed).setEase(LeanTweenEaseType(m_ScaleOut.EaseType)).setOnComplete(AnimOut_ScaleComplete).setUseEstimatedTime(true);
    }

    // Fade-Out
    public override void Anim_Out_Fade()
    {
        // Uses the m_FadeOut settings. The move-in example also applies here, so Time 2 at speed 2
        // fades out over 1 s.
        LeanTween.value(gameObject, AnimOut_FadeUpdateByValue, 0f, 1f, m_FadeOut.Time / GUIAnimSystem.Instance.m_GUISpeed).setDelay(m_FadeOut.Delay / GUIAnimSystem.Instance.m_GUISpeed).setEase(LeanTweenEaseType(m_FadeOut.EaseType)).setOnComplete(AnimOut_FadeComplete).setUseEstimatedTime(true);
    }

    // Scale-Loop
    public override void Anim_Idle_ScaleLoop(float delay)
    {
        // setLoopPingPong runs the fraction 0 to 1 and back again with no end, so this loop never
        // stops by itself. The id read from .id is kept for Anim_Idle_StopScaleLoop. The delay
        // comes from the caller, not from m_ScaleLoop, but it is still scaled: delay 1 at speed 2
        // starts after 0.5 s.
        m_LeanTweenScaleLoop = LeanTween.value(gameObject, ScaleLoopUpdateByValue, 0f, 1f, m_ScaleLoop.Time / GUIAnimSystem.Instance.m_GUISpeed).setDelay(delay / GUIAnimSystem.Instance.m_GUISpeed).setEase(LeanTweenEaseType(m_ScaleLoop.EaseType)).setLoopPingPong().setOnComplete(ScaleLoopComplete).setUseEstimatedTime(true).id;
    }

    // Scale-Loop Stop
    public override void Anim_Idle_StopScaleLoop()
    {
        // Because of the null check, calling stop when no loop has been started, or calling it
        // twice, does nothing.
        if(m_LeanTweenScaleLoop != null)
        {
            LeanTween.cancel((int)m_LeanTweenScaleLoop);
            // Clearing the id records that no scale loop is running now.
            m_LeanTweenScaleLoop = null;
        }
    }

    // Fade-Loop
    public override void Anim_Idle_FadeLoop(float delay)
    {
        // This is the fade version of the scale loop. Its id goes into m_LeanTweenFadeLoop for
        // Anim_Idle_StopFadeLoop.
        m_LeanTweenFadeLoop = LeanTween.value(gameObject, FadeLoopUpdateByValue, 0f, 1f, m_FadeLoop.Time / GUIAnimSystem.Instance.m_GUISpeed).setDelay(delay / GUIAnimSystem.Instance.m_GUISpeed).setEase(LeanTweenEaseType(m_FadeLoop.EaseType)).setLoopPingPong().setOnComplete(FadeLoopComplete).setUseEstimatedTime(true).id;
    }

    // Fade-Loop Stop
    public override void Anim_Idle_StopFadeLoop()
    {
        if(m_LeanTweenFadeLoop != null)
        {
            LeanTween.cancel((int)m_LeanTweenFadeLoop);
            m_LeanTweenFadeLoop = null;
        }
    }

    /// <summary>
    /// Maps each GUIAnim ease value to the LeanTween curve of the same shape: for example,
    /// OutBounce gives easeOutBounce and InOutBack gives easeInOutBack.
    /// </summary>
    public LeanTweenType LeanTweenEaseType(eEaseType easeType)
    {
        LeanTweenType leanTweenType = LeanTweenType.linear;
        switch (easeType)
        {
            case eEaseType.InQuad:
                leanTweenType = LeanTweenType.easeInQuad;
                break;

            case eEaseType.OutQuad:
                leanTweenType = LeanTweenType.easeOutQuad;
                break;

            case eEaseType.InOutQuad:
                leanTweenType = LeanTweenType.easeInOutQuad;
                break;

            case eEaseType.InCubic:
                leanTweenType = LeanTweenType.easeInCubic;
                break;

            case eEaseType.OutCubic:
                leanTweenType = LeanTweenType.easeOutCubic;
                break;

            case eEaseType.InOutCubic:
                leanTweenType = LeanTweenType.easeInOutCubic;
                break;

            case eEaseType.InQuart:
                leanTweenType = LeanTweenType.easeInQuart;
                break;

            case eEaseType.OutQuart:
                leanTweenType = LeanTweenType.easeOutQuart;
                break;

            case eEaseType.InOutQuart:
                leanTweenType = LeanTweenType.easeInOutQuart;
                break;

            case eEaseType.InQuint:
                leanTweenType = LeanTweenType.easeInQuint;
                break;

            case eEaseType.OutQuint:
                leanTweenType = LeanTweenType.easeOutQuint;
                break;

            case eEaseType.InOutQuint:
                leanTweenType = LeanTweenType.easeInOutQuint;
                break;

            case eEaseType.InSine:
                leanTweenType = LeanTweenType.easeInSine;
                break;

            case eEaseType.OutSine:
                leanTweenType = LeanTweenType.easeOutSine;
                break;

            case eEaseType.InOutSine:
                leanTweenType = LeanTweenType.easeInOutSine;
                break;

            case eEaseType.InExpo:
                leanTweenType = LeanTweenType.easeInExpo;
                break;

            case eEaseType.OutExpo:
                leanTweenType = LeanTweenType.easeOutExpo;
                break;

            case eEaseType.InOutExpo:
                leanTweenType = LeanTweenType.easeInOutExpo;
                break;

            case eEaseType.InCirc:
                leanTweenType = LeanTweenType.easeInCirc;
                break;

            case eEaseType.OutCirc:
                leanTweenType = LeanTweenType.easeOutCirc;
                break;

            case eEaseType.InOutCirc:
                leanTweenType = LeanTweenType.easeInOutCirc;
                break;

            case eEaseType.linear:
                leanTweenType = LeanTweenType.linear;
                break;

            case eEaseType.InBounce:
                leanTweenType = LeanTweenType.easeInBounce;
                break;

            case eEaseType.OutBounce:
                leanTweenType = LeanTweenType.easeOutBounce;
                break;

            case eEaseType.InOutBounce:
                leanTweenType = LeanTweenType.easeInOutBounce;
                break;

            case eEaseType.InBack:
                leanTweenType = LeanTweenType.easeInBack;
                break;

            case eEaseType.OutBack:
                leanTweenType = LeanTweenType.easeOutBack;
                break;

            case eEaseType.InOutBack:
                leanTweenType = LeanTweenType.easeInOutBack;
                break;

            case eEaseType.InElastic:
                leanTweenType = LeanTweenType.easeInElastic;
                break;

            case eEaseType.OutElastic:
                leanTweenType = LeanTweenType.easeOutElastic;
                break;

            case eEaseType.InOutElastic:
                leanTweenType = LeanTweenType.easeInOutElastic;
                break;

            // Any eEaseType value not matched above falls back to linear easing instead of
            // failing.
            default:
                leanTweenType = LeanTweenType.linear;
                break;
        }
        return leanTweenType;
    }
}
