/*
 * Fades a UI object in, then moves it along a bezier curve that ends at destination. On arrival it
 * plays an optional sound, spawns an optional effect, fades out and destroys itself when
 * destroyOnReach is set, and calls the caller's callback. The whole sequence hangs off the
 * fade-in's completion, delayed by delay seconds.
 */
using System;
using Welrinor;
using UnityEngine;

[RequireComponent(typeof (CanvasGroup))]
public class MoveMeManipulated : MonoBehaviour
{
    public Transform destination;
    public float travelTime;
    public float delay;

    public GameObject toSpawn;
    private CanvasGroup cg;
    private AudioSource audioSource;
    public bool destroyOnReach = true;

    private float showTime = 0.4f;
    private float closeTime = 0.3f;

    public Vector3 manipulate;

    public bool autoShow;

    
    void Awake()
    {
        cg = GetComponent<CanvasGroup>();
        // The AudioSource is optional; when none is attached, arrival plays no sound.
        audioSource = GetComponent<AudioSource>();
    }

    private void OnEnable()
    {
        if (autoShow)
        {
            Show();
        }
    }

    public void Show(Action onComplete = null)
    {
        gameObject.SetActive(true);

        if (cg != null)
        {
            cg.alpha = 0;
        }

        LeanTween.value(gameObject, (float val) => cg.alpha = val, 0f, 1f, showTime).setOnComplete(() =>
        {
            // The four points form one curve that starts at the current position and ends at
            // destination, with manipulate offsetting one control point to bend the path.
            LTBezierPath bezierWay = new LTBezierPath(new Vector3[]
            {
                transform.position
                , destination.position
                , destination.position + manipulate
                , destination.position
            });

            LeanTween.move(gameObject, bezierWay, travelTime).setOnComplete(
                    () =>
                    {
                        if (audioSource != null)
                        {
                            audioSource.Play();
                        }

                        if (toSpawn != null)
                        {
                            var go = Instantiate(toSpawn, transform.position, Quaternion.identity);
                            go.AddComponent<SelfDestroy>().life = 3;
                        }

                        if (destroyOnReach)
                        {
                            LeanTween.value(gameObject, (float val) => cg.alpha = val,
                                1f, 0f, closeTime).setOnComplete(() =>
                                    {

                                        // The object may already have been destroyed when the fade
                                        // finishes, so Destroy runs only while this component
                                        // still exists.
                                        if (this != null)
                                        {
                                            Destroy(gameObject);
                                        }

                                    }
                                );
                        }

                        // onComplete fires on arrival, before the closing fade has finished.
                        if (onComplete != null)
                        {
                            onComplete();
                        }
                    });
            
        }).setDelay(delay);
    }

    private void OnDisable()
    {
        LeanTween.cancel(gameObject);
    }
}
