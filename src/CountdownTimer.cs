/*
 * Counts down from a given time, showing whole seconds as text and the fraction of the current
 * second as the image fill. At zero it hides itself and invokes the callback. Stop freezes it
 * without hiding it or calling back.
 */
using UnityEngine;
using Welrinor;
using UnityEngine.UI;
using TMPro;

public class CountdownTimer : MonoBehaviour
{
    public Image fillImage;
    public TextMeshProUGUI timeText;

    private float totalTime;
    private System.Action onComplete;
    private bool isCountdownActive = false;
    private float timeStart;

    public void Stop()
    {
        isCountdownActive = false;
    }

    public void StartTimer(float totalTime, System.Action onComplete = null)
    {
        this.totalTime = totalTime;
        this.onComplete = onComplete;
        gameObject.SetActive(true);
        isCountdownActive = true;
        timeStart = Time.time;
    }

    void Update()
    {
        if (isCountdownActive)
        {
            // Example: 9 s total with 2.3 s elapsed gives 6.7, so the text shows 6 and the fill is
            // 0.7. At an exact whole second the fill is forced to 1 so the image does not show
            // empty.
            float currentTime = totalTime - (Time.time - timeStart);

            int value = (int) currentTime;
            float fillPercent = currentTime - value;

            if ((fillPercent == 0) && (value > 0))
                fillPercent = 1f;

            timeText.text = WelrinorStringLib.getNumberString(value);
            fillImage.fillAmount = fillPercent;

            if (currentTime <= 0)
                Timeout();
        }
    }

    void Timeout()
    {
        isCountdownActive = false;
        gameObject.SetActive(false);
        if (onComplete != null) onComplete();
    }
}
