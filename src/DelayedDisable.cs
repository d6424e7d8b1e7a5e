/*
 * Turns each listed object on whenever this component is enabled and schedules a LeanTween delayed
 * call that turns it off again after delay seconds; disabling this component cancels the pending
 * calls, and re-enabling restarts them.
 */
using UnityEngine;

public class DelayedDisable : MonoBehaviour
{
    [SerializeField]
    public float delay;
    [SerializeField]
    public GameObject[] toDisable;

    void OnEnable()
    {
        if (toDisable != null)
        {
            foreach (GameObject obj in toDisable)
            {
                if (obj != null)
                {
                    obj.SetActive(true);
                    Schedule(obj);
                }
            }
        }
    }

    void Schedule(GameObject obj)
    {
        LeanTween.delayedCall(obj, delay, () =>
        {
            obj.SetActive(false);
        }).setUseEstimatedTime(true);
    }

    void OnDisable()
    {
        if (toDisable != null)
        {
            foreach (GameObject obj in toDisable)
            {
                if (obj != null)
                {
                    // LeanTween.cancel(obj) stops every tween bound to obj, not only the delayed
                    // call made here.
                    LeanTween.cancel(obj);
                }
            }
        }
    }
}
