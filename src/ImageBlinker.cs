/*
 * Image that steps through a sprite array each time WelrinorUpdateManager calls WelrinorUpdate,
 * registering itself with blinkTime while enabled.
 */
using UnityEngine;
using Welrinor;

public class ImageBlinker : WelrinorImage, IUpdate
{
    public Sprite[] images;
    public float blinkTime = BLINK_TIME;

    const float BLINK_TIME = 0.5f;
    int count;
    int? updateId;

    protected void OnEnable()
    {
        count = 0;
        UpdateBlinkTime(blinkTime);
    }

    public void UpdateBlinkTime(float time)
    {
        blinkTime = time;
        // Deregistering first keeps a single registration when the time changes while registered.
        updateId = WelrinorUpdateManager.DeRegister(updateId);
        updateId = WelrinorUpdateManager.Register(this, blinkTime, true);
    }

    protected void OnDisable()
    {
        updateId = WelrinorUpdateManager.DeRegister(updateId);
    }

    int IncrementCount()
    {
        // Steps before returning, so after OnEnable resets count to 0 the first sprite shown is
        // index 1; with 3 sprites the order is 1, 2, 0, 1.
        count = (count + 1) % images.Length;
        return count;
    }

    void IUpdate.WelrinorUpdate()
    {
        if (images != null && images.Length > 0)
        {
            Set(images[IncrementCount()]);
        }
    }

    public void CopyFrom(ImageBlinker blinker)
    {
        images = blinker.images;
        UpdateBlinkTime(blinker.blinkTime);
    }
}
