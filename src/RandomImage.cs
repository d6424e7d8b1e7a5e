using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a random placeholder picture on this image and, while enabled, a new one every interval
/// seconds, e.g. until a friend's photo has been downloaded.
/// </summary>
[RequireComponent(typeof(Image))]
public class RandomImage : MonoBehaviour
{
    public Sprite[] sprites;
    public float interval = 1.5f;

    private Image img;
    private float nextTime;

    void Update()
    {
        if (Time.unscaledTime >= nextTime)
        {
            SetNow();
        }
    }

    public void SetNow()
    {
        nextTime = Time.unscaledTime + interval;
        if (sprites == null || sprites.Length == 0)
            return;

        if (img == null)
            img = GetComponent<Image>();
        img.sprite = sprites[Random.Range(0, sprites.Length)];
    }
}
