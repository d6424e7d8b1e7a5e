/*
 * Plays a comic intro panel by panel. Each sprite tweens to its final position, then a 10 s wait
 * moves on to the next panel. After the last panel the versus scene appears with a menu button.
 * ShowNextFrame is the step shared by the timer and the skip button: it stops the pending wait and
 * tween, then snaps the current panel into place. currentFrame indexes comicSprites and finalPos
 * together, so the two arrays need matching lengths.
 */
using UnityEngine;
using System.Collections;
using Welrinor;

public class ComicStripsManager : MonoBehaviour
{

    [SerializeField]
    private AnimationCurve animCurve;
    [SerializeField]
    LeanTweenType leanTweenType;

    [SerializeField]
    private GameObject[] comicSprites;

    [SerializeField]
    private Transform[] finalPos;

    [SerializeField]
    private float speed;

    [SerializeField]
    private GameObject versusBG;
    [SerializeField]
    private GameObject goodGuys;
    [SerializeField]
    private GameObject badGuys;
    [SerializeField]
    private GameObject actionImage;
    [SerializeField]
    private GameObject rotatingBG;
    [SerializeField]
    private GameObject skipButton;
    [SerializeField]
    private GameObject goToMenuButton;

    [SerializeField]
    private int currentFrame;

    private Coroutine waitator;
    void Start()
    {
        currentFrame = 0;
        LeanMoveComicStrip();
    }

    void LeanMoveComicStrip()
    {
        // Only the first panel waits 1 s before moving. The skip button appears when the tween
        // starts.
        LeanTween.move(comicSprites[currentFrame], finalPos[currentFrame].position, 1f).setEase(leanTweenType).setOnComplete(() =>
        {
            OnComplete();
        }
        ).setDelay(currentFrame == 0 ? 1f : 0f).setOnStart(() =>
                  {
                      skipButton.SetActive(true);
                  }
        );
    }

    IEnumerator SnapComicStrip()
    {
        for (;;)
        {
            comicSprites[currentFrame].transform.position = Vector3.MoveTowards(comicSprites[currentFrame].transform.position,
                                finalPos[currentFrame].position, speed);

            if (comicSprites[currentFrame].transform.position == finalPos[currentFrame].position)
            {
                break;
            }

            yield return null;
        }

        OnComplete();
    }

    void OnComplete()
    {
        // The coroutine handle is kept so a skip can stop the wait and keep the timer from
        // advancing a second time.
        waitator = StartCoroutine(DelayCall(() =>
        {
            ShowNextFrame();
        }));
    }

    public void ShowNextFrame()
    {
        if (waitator != null)
        {
            StopCoroutine(waitator);
        }
        LeanTween.cancel(comicSprites[currentFrame]);
        comicSprites[currentFrame].transform.position = finalPos[currentFrame].position;
        // With 4 panels the indices run 0 to 3. Advancing at index 3 shows the versus elements
        // instead of moving to a next panel.
        if (currentFrame >= comicSprites.Length - 1)
        {
            skipButton.SetActive(false);
            StartCoroutine(Show());
        }
        else
        {
            currentFrame++;
            LeanMoveComicStrip();
        }
    }

    public void KillScene()
    {
        WelrinorSceneManager.LoadSceneAsync(3);
    }

    public void BtnSkipDelay()
    {
        ShowNextFrame();
    }

    IEnumerator Show()
    {
        versusBG.SetActive(true);
        rotatingBG.SetActive(true);
        goodGuys.SetActive(true);
        badGuys.SetActive(true);
        actionImage.SetActive(true);

        // The menu button appears 1.5 s after the versus elements.
        yield return new WaitForSeconds(1.5f);

        skipButton.SetActive(false);
        goToMenuButton.SetActive(true);
    }

    IEnumerator DelayCall(System.Action callback)
    {
        yield return new WaitForSeconds(10);
        callback();
    }
}
