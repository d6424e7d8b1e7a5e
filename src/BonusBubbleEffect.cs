/*
 * Sends a list of tweened objects from a start point to an end point one after another. Each time
 * a tween completes, it spawns a particle effect at the end point and raises onFinish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class BonusBubbleEffect : MonoBehaviour
{
    [SerializeField]
    private float min_delay;
    [SerializeField]
    private Transform startPosition;
    [SerializeField]
    private Transform endPosition;
    [SerializeField]
    private List<_TweenPosition> tweeners;
    [SerializeField]
    private float duration;
    [SerializeField]
    private GameObject particleEffect;
    [SerializeField]
    private UnityEvent onFinish;

    public void ShowEffect(Action callback = null)
    {
        // Each call replaces the runtime listener added by the previous call; listeners set in the
        // inspector are kept.
        onFinish.RemoveAllListeners();
        onFinish.AddListener(() =>
        {
            callback?.Invoke();
        });
        StartCoroutine(IShowEffect());
    }

    private IEnumerator IShowEffect()
    {
        var wfs = new WaitForSeconds(min_delay);
        var positionList = new List<Vector3>();

        positionList.Add(startPosition.position);
        positionList.Add(endPosition.position);

        // Starts are staggered by min_delay, so each tween is shortened: duration 2, four tweeners
        // and delay 0.25 give 1-second tweens starting at 0, 0.25, 0.5 and 0.75.
        var _duration = duration - tweeners.Count * min_delay ;
        
        foreach (var tp in tweeners)
        {
            tp.gameObject.SetActive(true);
            tp.Tween(positionList, false, _duration, OnFinishTween);
            yield return wfs;
        }

        // This is reported once every tween has started, not when they finish.
        GameplayController.Instance.SetCompletePlusBubbleEffect(true);
    }

    private void OnFinishTween()
    {
        Instantiate(particleEffect, endPosition.position, Quaternion.identity);
        onFinish.Invoke();
    }
}
