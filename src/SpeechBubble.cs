/*
 * Shows a bubble with a randomly picked emote sprite and tweens it in. A coroutine hides it with a
 * closing tween after VISIBLE_DELAY seconds.
 */
using UnityEngine;
using System.Collections;

public class SpeechBubble : MonoBehaviour
{
    public const float VISIBLE_DELAY = 1.2f;

    [SerializeField]
    private TweenMeNonUI tweenMe;

    [SerializeField]
    private Sprite[] emotesSprites;

    [SerializeField]
    private SpriteRenderer emoteRenderer;

    public void Show ()
    {
        gameObject.SetActive(true);
        emoteRenderer.sprite = Welrinor.WelrinorRandom.pickRandom(emotesSprites);        
        tweenMe.Show(null);
        StartCoroutine(Delay());
	}

    public void Hide()
    {
        tweenMe.CloseDisable();
    }

    void OnDisable()
    {
        // Cancels a pending timed hide when the component or its object is disabled.
        StopAllCoroutines();
    }

    IEnumerator Delay()
    {
        yield return new WaitForSeconds(VISIBLE_DELAY);
        Hide();
    }
}
