/*
 * Moves this object through a list of waypoints one segment at a time, forward or in reverse.
 * Tween sets up the first segment and starts the clock. Update evaluates that segment's per-axis
 * curves each frame; when the segment finishes, it either advances and raises onReachWaypoint or
 * ends the run with onTweenComplete. Each segment lasts its durations entry times totalDuration.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using System;
using Welrinor;

public class _TweenPosition : MonoBehaviour
{
    [SerializeField]
    private TweenCurve[] tweenCurves;
    [SerializeField]
    private List<Vector3> waypoints;
    /// <summary>
    /// These are fractions of totalDuration, used from index 0 upward in travel order in both
    /// directions. With totalDuration 2 and durations 0.25 and 0.75, the segments take 0.5 s and
    /// 1.5 s.
    /// </summary>
    [Range(0, 1)]
    [SerializeField]
    private List<float> durations;
    [SerializeField]
    private float totalDuration;

    [Header("Property Booleans")]
    [SerializeField]
    private bool deactiveOnEnd;
    [SerializeField]
    private bool useLocalPosition;
    [SerializeField]
    private bool setCurrentPositionAsStart;

    [Header("Events")]
    [SerializeField]
    private TweenPointReached onReachWaypoint;
    [SerializeField]
    private TweenComplete onTweenComplete;

    private bool isTweening;
    private int durationIndex;
    private int tweenDirection = 1;
    private float startTime;
    private float singlePointDuration;
    private Vector3 startPostion;
    private Vector3 endPosition;
    private Vector3 tempPosition;
    private int currentWaypoint;
    private Vector3 FinalPosition
    {
        set
        {
            if (useLocalPosition)
            {
                transform.localPosition = value;
            }
            else
            {
                transform.position = value;
            }
        }
    }

    private void Update()
    {
        if (isTweening)
        {
			// Clamping makes the last frame of a segment evaluate the curves at exactly 1, and it
			// makes the equality check below true.
			float timeOnCurrentPoint = Mathf.Min(Time.time - startTime, singlePointDuration);
            // This picks the lower waypoint index of the segment, so the segment between waypoints
            // i and i+1 uses tweenCurves[i] in either direction. Heading forward to waypoint 1
            // gives 0; heading in reverse toward count-2 gives count-2.
            int segment = Mathf.Min(currentWaypoint, currentWaypoint - tweenDirection);
            float xFactor = tweenCurves[segment].x.Evaluate(timeOnCurrentPoint / singlePointDuration);
            float yFactor = tweenCurves[segment].y.Evaluate(timeOnCurrentPoint / singlePointDuration);
            float zFactor = tweenCurves[segment].z.Evaluate(timeOnCurrentPoint / singlePointDuration);

			FinalPosition = GetEvaluatedValue(startPostion, endPosition, xFactor, yFactor, zFactor);

            if (timeOnCurrentPoint == singlePointDuration)
            {
				FinalPosition = GetEvaluatedValue(startPostion, endPosition, xFactor, yFactor, zFactor);

                startPostion = waypoints[currentWaypoint];
                
                currentWaypoint += tweenDirection;

                if (currentWaypoint < 0 || currentWaypoint >= waypoints.Count)
                {
                    onTweenComplete.Invoke();
                    isTweening = false;
                    // The object stays active unless deactiveOnEnd is set.
                    gameObject.SetActive(!deactiveOnEnd);
                }
                else
                {
                    // The index passed is the waypoint being headed for, not the one just reached.
                    // With waypoints A, B, C, arriving at B reports 2, and arriving at C completes
                    // the run without a report.
                    onReachWaypoint.Invoke(currentWaypoint);

                    startTime = Time.time;
                    endPosition = waypoints[currentWaypoint];
                    durationIndex += 1;

                    singlePointDuration = totalDuration * durations[durationIndex];
                }
            }
        }
    }
	private Vector3 GetEvaluatedValue(Vector3 start, Vector3 end, float xFactor, float yFactor, float zFactor)
	{
		Vector3 retVal = Vector3.zero;
		retVal.x = GetEvaluatedValue(start.x, end.x, xFactor);
		retVal.y = GetEvaluatedValue(start.y, end.y, yFactor);
		retVal.z = GetEvaluatedValue(start.z, end.z, zFactor);
		return retVal;
	}

	private float GetEvaluatedValue(float start, float end, float factor)
	{
		// Unlike Vector3.Lerp, the factor is not clamped, so curve values outside 0–1 overshoot
		// the endpoints.
		return start * (1 - factor) + end * factor;
	}

    public void Tween(
        List<Vector3> pointsToTravel
        , bool reverse
        , float duration
        , Action<int> onReachPoint
        , Action onComplete
    )
    {
        // This clears all listeners, including any set in the Inspector, so each call replaces the
        // callbacks of the previous one.
        onReachWaypoint.RemoveAllListeners();
        onTweenComplete.RemoveAllListeners();

        if (onReachPoint != null)
        {
            onReachWaypoint.AddListener((point) => {
                onReachPoint(point);
            });
        }

        if (onComplete != null)
        {
            onTweenComplete.AddListener(() => {
                onComplete();
            });
        }

        durationIndex = 0;
        // The caller's list is kept by reference. It needs at least two points, because the next
        // steps index both the start point and the one after it.
        waypoints = pointsToTravel;
        tweenDirection = reverse ? -1 : 1;
        currentWaypoint = tweenDirection == 1 ? 0 : waypoints.Count - 1;
        totalDuration = duration;
        singlePointDuration = totalDuration * durations[durationIndex];
        startPostion = waypoints[currentWaypoint];
        currentWaypoint += tweenDirection;
        endPosition = waypoints[currentWaypoint];
		// The object snaps to the first point at once, so the run starts there even if the object
		// was elsewhere.
		FinalPosition = startPostion;
        startTime = Time.time;
        isTweening = true;
    }

    public void Tween(
        List<Vector3> pointsToTravel
        , bool reverse
        , float duration
        , Action<int> onPointReach
    )
    {
        Tween(pointsToTravel, reverse, duration, onPointReach, null);
    }

    public void Tween(
        List<Vector3> pointsToTravel
        , bool reverse
        , float duration
        , Action onComplete
    )
    {
        Tween(pointsToTravel, reverse, duration, null, onComplete);
    }

    public void Tween(
        bool reverse
        , float duration
        , Action onComplete = null
    )
    {
        Tween(waypoints, reverse, duration, null, onComplete);
    }

    /// <summary>
    /// Replays the stored waypoints with the stored totalDuration and no callbacks.
    /// </summary>
    public void Tween(bool reverse)
    {
        Tween(waypoints, reverse, totalDuration, null, null);
    }
}

[Serializable]
class TweenCurve
{
    /// <summary>
    /// The default curves are linear from 0 to 1 on each axis, which gives constant speed along a
    /// segment.
    /// </summary>
    public AnimationCurve x = AnimationCurve.Linear(0, 0, 1, 1);
    public AnimationCurve y = AnimationCurve.Linear(0, 0, 1, 1);
    public AnimationCurve z = AnimationCurve.Linear(0, 0, 1, 1);
}

[Serializable]
public class TweenPointReached : UnityEvent<int>
{}

[Serializable]
public class TweenComplete : UnityEvent
{}
