/*
 * On enable, places a UI image and sets its material's _BlendTex tiling and offset. Each value is
 * interpolated between two presets using a factor from WelrinorUILib.GetMyLerpResolution, where 0
 * gives the max values and 1 the min.
 */
using Welrinor;
using UnityEngine;
using UnityEngine.UI;

public class IconHighlightController : MonoBehaviour
{
    [SerializeField]
    private Vector2 minOffset;
    [SerializeField]
    private Vector2 maxOffset;
    [SerializeField]
    private Vector2 minOverlayAnchor;
    [SerializeField]
    private Vector2 maxOverlayAnchor;

    private readonly Vector2 minTiling = new Vector2(-5.58f, 10.25f);
    private readonly Vector2 maxTiling = new Vector2(-6.3f, 8.75f);

    private void OnEnable()
    {
        var selfImage = gameObject.GetComponent<Image>();
        if (selfImage == null)
        {
            // Exits without changing anything when the object has no Image.
            Debug.LogError("Only work for ui image");
            return;
        }

        gameObject.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(maxOverlayAnchor, minOverlayAnchor, WelrinorUILib.GetMyLerpResolution());

        // Lerp clamps the factor to 0–1; at 0.5 the tiling comes out as (-5.94, 9.5).
        selfImage.material.SetTextureScale("_BlendTex", Vector2.Lerp(maxTiling, minTiling, WelrinorUILib.GetMyLerpResolution()));
        selfImage.material.SetTextureOffset("_BlendTex", Vector2.Lerp(maxOffset, minOffset, WelrinorUILib.GetMyLerpResolution()));
    }
}
