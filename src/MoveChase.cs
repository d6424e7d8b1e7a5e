/*
 * Moves this transform in 2D toward a possibly moving target so it arrives after totalTime seconds
 * of unscaled time, then calls onComplete.
 */
using System;
using System.Collections;
using UnityEngine;
using Welrinor;

public class MoveChase : MonoBehaviour
{
    public void Chase(Transform dest, float totalTime, Action onComplete = null)
    {
        StartCoroutine(ChaseCor(dest, totalTime, onComplete));
    }

    IEnumerator ChaseCor(Transform dest, float totalTime, Action onComplete = null)
    {
        var startTime = Time.unscaledTime;
        float lerpFactor = 0f;
        while (lerpFactor <= 1)
        {
            var prevTime = Time.unscaledTime;
            var prevPos = (Vector2)transform.position;

            yield return null;

            var remainingTime = totalTime + startTime - Time.unscaledTime;
            // Each frame covers its share of the remaining time: 0.1 s elapsed with 0.5 s left
            // moves 0.2 of the way; with no time left the factor is infinite, Lerp clamps it to 1
            // and the loop ends.
            lerpFactor = remainingTime > 0 ? (Time.unscaledTime - prevTime) / remainingTime : float.PositiveInfinity;
            transform.position = (Vector2.Lerp(prevPos, dest.position, lerpFactor));
        }
        if (onComplete != null)
            onComplete();
    }
}
