/*
 * Keeps the listed objects inactive while this component is enabled, then activates them once the
 * delay passes, through a LeanTween delayed call or a coroutine. Each enable restarts the wait,
 * and disabling cancels the pending call and deactivates the objects again.
 */
using System.Collections;
using UnityEngine;

public class DelayedEnable : MonoBehaviour
{
    public float delay;

    public GameObject[] toEnable;

    /// <summary>
    /// Id of the last LeanTween call; it stays null until one is started, so OnDisable only cancels
    /// when a tween exists.
    /// </summary>
    private int? myTween;

    [SerializeField]
    private bool useUnscaledTime;

    [SerializeField]
    private bool useLeanTween = true;

    private void Awake()
    {
        Set(false);
    }

    private void OnEnable()
    {
        Set(false);

        if (useLeanTween)
        {
            myTween = LeanTween.delayedCall(gameObject, delay, delegate
            {
                Set(true);
            }).setUseEstimatedTime(true)
                .setIgnoreTimeScale(useUnscaledTime)
                .id;
        }
        else
        {
            StartCoroutine(DelayCall(delay, delegate
            {
                Set(true);
            }));
        }
    }

    private void OnDisable()
    {
        if (myTween.HasValue)
        {
            LeanTween.cancel(myTween.Value);
        }
        StopAllCoroutines();
        Set(false);
    }

    private void Set(bool val)
    {
        // Unity's overloaded null check skips a destroyed component, and null array entries are
        // skipped too.
        if (this != null && toEnable != null)
        {
            GameObject[] array = toEnable;
            foreach (GameObject gameObject in array)
            {
                if (gameObject != null)
                {
                    gameObject.SetActive(val);
                }
            }
        }
    }

    private IEnumerator DelayCall(float delay, System.Action onComplete)
    {
        // WaitForSeconds follows scaled time, so useUnscaledTime has no effect on this path.
        yield return new WaitForSeconds(delay);
        onComplete();
    }
}
