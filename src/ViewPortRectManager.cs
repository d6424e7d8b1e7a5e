/*
 * Letterboxes or pillarboxes the main camera when the screen's height-to-width ratio is above 1.78
 * or below 1.3. Initialize computes the viewport rect and subscribes to scene loads. Each later
 * load reapplies that rect to the new main camera and, the first time, adds a black background
 * camera on this object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Welrinor;

public class ViewPortRectManager : WelrinorSingleton<ViewPortRectManager>
{
    private bool needAdjustment;
    private Vector2? position;
    private Vector2? size;
    private Camera blackCam;

    public void Initialize()
    {
        CalculateViewPortRect();

        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void CalculateViewPortRect(bool forceRefresh = false)
    {
        // The result is cached: without forceRefresh a stored rect is reused. A screen within
        // range stores nothing and leaves needAdjustment false.
        if (forceRefresh || !position.HasValue || !size.HasValue)
        {
            needAdjustment = false;
            float ratio = (float)Screen.height / (float)Screen.width;

            // height is too tall
            if (ratio > 1.78f)
            {
                needAdjustment = true;
                CalculateViewPortHeight();
            }
            else if (ratio < (float)13 / 10)
            {
                needAdjustment = true;
                CalculateViewPortWidth();
            }
        }
    }

    private void CalculateViewPortHeight()
    {
        float fixedRatio = 1.78f;
        float actualHeight = fixedRatio * Screen.width;
        float diff = Screen.height - actualHeight;
        // Example, 1080×2340: the kept height is 1.78×1080 = 1922.4 and 417.6 is spare, a fraction
        // of 0.178. The rect therefore starts at y 0.089 with height 0.822.
        float newHeight = diff / Screen.height;

        position = new Vector2(0, newHeight / 2);
        size = new Vector2(1, 1 - newHeight);
    }

    private void CalculateViewPortWidth()
    {
        float fixedRatio = ((float)10 / 13);
        float actualWidth = fixedRatio * Screen.height;
        float diff = Screen.width - actualWidth;
        // Example, 1000×1000: the kept width is 769.2, leaving a spare fraction of 0.231. The rect
        // therefore starts at x 0.115 with width 0.769.
        float newWidth = diff / Screen.width;

        position = new Vector2(newWidth / 2, 0);
        size = new Vector2(1 - newWidth, 1);
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        SetCameraViewport();
    }

    private void SetCameraViewport()
    {
        if (needAdjustment)
        {
            if (blackCam == null)
            {
                blackCam = gameObject.AddComponent<Camera>();
                blackCam.clearFlags = CameraClearFlags.SolidColor;
                blackCam.backgroundColor = Color.black;
                // With the lowest depth and an empty culling mask, this camera draws nothing but
                // clears to black first. That fills the bars the main camera no longer covers.
                blackCam.depth = int.MinValue;
                blackCam.cullingMask = 0;
                blackCam.orthographic = Camera.main.orthographic;
                blackCam.orthographicSize = Camera.main.orthographicSize;
            }

            Camera.main.rect = new Rect(position.Value, size.Value);
        }
    }
}
