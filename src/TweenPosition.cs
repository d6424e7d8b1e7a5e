/*
 * Moves the object's local position through a list of points one segment at a time, shaping each
 * segment with animCurve, forward or in reverse, then runs an optional callback. The overloads
 * store points or duration and then call Tween(bool, Action), which sets up the first segment.
 * Update advances the run, and the A and B keys start forward and reverse runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class TweenPosition : MonoBehaviour
{
    [SerializeField]
    private List<Vector3> points;

    [SerializeField]
    private float duration;

    [SerializeField]
    private AnimationCurve animCurve;

    [SerializeField]
    private bool isTweening;

    int direction = 1;

    int startIndex;
    int endIndex;

    float startTime;
    float factor;

    float singlePointDuration;

    System.Action onTweenComplete;

    void Update()
    {
        if (isTweening)
        {
            float currentTime = Mathf.Min(Time.time - startTime, singlePointDuration);
            factor = animCurve.Evaluate(currentTime / singlePointDuration);
            transform.localPosition = points[startIndex] * (1 - factor) + points[endIndex] * factor;

            // Mathf.Min clamps the time, so this equality holds on a segment's last frame, and the
            // next segment starts from now. With 3 points forward, the pairs go 0-1 and 1-2, then
            // endIndex 3 ends the run.
            if (currentTime == singlePointDuration)
            {
                transform.localPosition = points[startIndex] * (1 - factor) + points[endIndex] * factor;

                startTime = Time.time;

                startIndex = endIndex;
                endIndex = endIndex + direction;

                if (endIndex >= points.Count || endIndex < 0)
                {
                    isTweening = false;

                    if (onTweenComplete != null) onTweenComplete();
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.A))
        {
            Tween();
        }

        if (Input.GetKeyDown(KeyCode.B))
        {
            Tween(true);
        }
    }

    public void Tween(List<Vector3> points, float duration, System.Action callback = null)
    {
        this.points = points;
        this.duration = duration;

        Tween(false, callback);
    }

    public void Tween(float duration, System.Action callback = null)
    {
        this.duration = duration;
        Tween(false, callback);
    }

    public void Tween(bool reverse, float duration, System.Action callback = null)
    {
        this.duration = duration;
        Tween(reverse, callback);
    }

    public void Tween(bool reverse = false, System.Action callback = null)
    {
        // Fewer than two points leave no segment, so nothing moves and the callback is not called.
        if (points.Count <= 1)
        {
            return;
        }

        // Reverse starts at the last pair, for example 2-1 with three points, and ends when
        // endIndex reaches -1.
        startIndex = reverse ? points.Count - 1 : 0;
        endIndex = reverse ? points.Count - 2 : 1;
        direction = reverse ? -1 : 1;
        // The duration is split evenly across the segments: 4 points and 3 seconds give 1 second
        // per segment, so 3 segments take 3 seconds in total.
        singlePointDuration = duration / (points.Count - 1);

        transform.localPosition = points[startIndex];

        onTweenComplete = callback;

        startTime = Time.time;
        isTweening = true;
    }
}
