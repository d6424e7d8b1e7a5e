/*
 * Plays a looping flipbook on an Image by loading the sprites named resourcePath plus each file
 * name in turn.
 */
using System.Collections;
using Welrinor;
using UnityEngine;
using UnityEngine.UI;

public class AnimatedResourceImages : MonoBehaviour
{
    public string resourcePath;

    public string[] fileNames;

    private Image myImg;

    private void Awake()
    {
        this.myImg = base.GetComponent<Image>();
    }

    private void OnEnable()
    {
        if (!string.IsNullOrEmpty(this.resourcePath) && this.fileNames != null && this.fileNames.Length > 0)
        {
            base.StartCoroutine(this.Animate());
        }
    }

    private void OnDisable()
    {
        base.StopAllCoroutines();
    }

    private IEnumerator Animate()
    {
        int i = 0;
        // Uses unscaled real time, so frames keep changing while the game's time scale is zero;
        // each frame is held at least 0.5 seconds before the index moves on and wraps back through
        // the list.
        float lastTime = Time.realtimeSinceStartup;
        for (;;)
        {
            this.myImg.overrideSprite = WelrinorSingleton<ResourceLoader>.Instance.GetSprite(this.resourcePath + this.fileNames[i], true);
            while (Time.realtimeSinceStartup - lastTime < 0.5f)
            {
                yield return null;
            }

            lastTime = Time.realtimeSinceStartup;
            i = (i + 1) % this.fileNames.Length;
        }
    }
}
