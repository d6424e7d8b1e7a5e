/*
 * Animates a UI reward icon: it fades in and grows to maxSize, turns on its first child as a
 * particle effect, waits, then shrinks to minSize while flying to destination, runs the award
 * callback, and finally fades out and destroys itself. The fly-in runs as a chain of LeanTween
 * callbacks, while the fade-out is a separate tween timed from the start of Show, so the two
 * timings must stay in step. With unscaledTime, the tweens run independently of Time.timeScale.
 */
using System;
using Welrinor;
using TMPro;
using UnityEngine;

[RequireComponent(typeof (CanvasGroup))]
public class MoveMe : MonoBehaviour
{
    public Transform destination;
    GameObject particleEffect;

    CanvasGroup cg;

    public float delay;
    public float travelTime;

    public TextMeshProUGUI counter;

    public GameObject toSpawn;

    public bool autoShow;

    Action toAward;
    
    [SerializeField]
    private float maxSize = 150;
    [SerializeField]
    private float minSize = 40;

    public LeanTweenType moveType = LeanTweenType.linear;

    private float showTime = 0.5f;

    void Awake()
    {
        cg = GetComponent<CanvasGroup>();
        // The first child is taken as the particle effect, so the prefab needs at least one child.
        particleEffect = transform.GetChild(0).gameObject;
        particleEffect.SetActive(false);

        transform.localScale = Vector3.one * minSize;
        Show(1);
    }

    private void OnEnable()
    {
        if (autoShow)
        {
            Show(0);
        }
    }

    public void Show(int count, Action award = null, bool unscaledTime = false)
    {
        gameObject.SetActive(true);
        // Awake already ran Show(1); a caller's Show replaces that run, whose fade-out and Destroy
        // were timed with the prefab's travel time.
        LeanTween.cancel(gameObject);
        toAward = award;
        if (counter != null)
        {
            // A count of 1 shows no number, and any other count is printed, including the 0 passed
            // by autoShow.
            counter.text = count == 1 ? string.Empty : count.ToString();
        }

        cg.alpha = 0;
        LeanTween.value(gameObject, (float val) => cg.alpha = val, 0f, 1f, showTime).setUseEstimatedTime(unscaledTime);
        
        // The wait before the move includes the fade-in time. With delay 1 and travelTime 2, the
        // scale-up ends at 0.3 s and the move runs from 1.8 s to 3.8 s. The fade-out starts 1.5 +
        // 4.1 = 5.6 s after Show and ends with Destroy at 6.4 s.
        delay += showTime;
        LeanTween.scale(gameObject, Vector3.one * maxSize, 0.3f).setOnComplete(() =>
        {
            particleEffect.SetActive(true);

            LeanTween.delayedCall(gameObject, delay, () =>
            {
                LeanTween.scale(gameObject, Vector3.one * minSize, travelTime).setUseEstimatedTime(unscaledTime);
                LeanTween.move(gameObject, destination.position, travelTime)
                    .setOnComplete(() =>
                    {
                        AwardNow();
                        if (toSpawn != null)
                        {
                            var go = Instantiate(toSpawn, transform.position, Quaternion.identity);
                            go.AddComponent<SelfDestroy>().life = 3;
                        }
                    })
                    .setEase(moveType)
                    .setUseEstimatedTime(unscaledTime);
            }).setUseEstimatedTime(unscaledTime);
        }).setUseEstimatedTime(unscaledTime);

        LeanTween.value(gameObject, (float val) => cg.alpha = val, 1f, 0f, travelTime * 0.4f)
            .setDelay(delay + travelTime * 2.05f)
            .setOnComplete(() =>
            {
                Destroy(gameObject);
            })
            .setUseEstimatedTime(unscaledTime);
    }

    void AwardNow()
    {
        if (toAward != null)
        {
            // Clearing the callback after it runs makes the award fire at most once for each Show.
            toAward();
            toAward = null;
        }
    }

    private void OnDisable()
    {
        // Disabling the object mid-flight cancels every pending tween, so the award, the spawn and
        // the Destroy are all skipped.
        LeanTween.cancel(gameObject);
    }
}
