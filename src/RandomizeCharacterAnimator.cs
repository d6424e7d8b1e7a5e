/*
 * While enabled, plays a random animator state from the list every 2 to 4 real-time seconds;
 * listing a name twice doubles its odds.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class RandomizeCharacterAnimator : MonoBehaviour
{
    Animator anim;
    public string[] animations = new string[]{"Walk", "Win", "Normal", "Normal"};
    int? randomizeTween;
    private void Awake()
    {
        anim= GetComponent<Animator>();
    }

    private void OnEnable()
    {
        RandomizeAnim();
    }

    void OnDisable()
    {
        if(randomizeTween != null)
        {
            LeanTween.cancel(randomizeTween.Value);
        }
    }

    void RandomizeAnim()
    {
        // Cancels any pending call first, so only one rescheduling chain runs.
        OnDisable();
        anim.Play(Welrinor.WelrinorRandom.pickRandom<string>(animations));
        randomizeTween = LeanTween.delayedCall(gameObject, Random.Range(2f, 4f), RandomizeAnim).setUseEstimatedTime(true).id;
    }
}
