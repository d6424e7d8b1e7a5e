/*
 * Shifts a raw image's UV rect every frame so its texture scrolls endlessly.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingSlider : MonoBehaviour
{
    [SerializeField] public RawImage rawImage;
    public float scrollSpeed;

    float x;

    private void Update()
    {
        x += Time.deltaTime * scrollSpeed;
        rawImage.uvRect = new Rect(-x, 0, 10, 1);
    }
}
