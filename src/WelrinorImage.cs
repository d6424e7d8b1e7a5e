/*
 * Gives one Set/Get sprite interface over whichever of a UI Image or a SpriteRenderer sits on the
 * same object. Awake caches both and disables this component when neither exists.
 */
using UnityEngine;
using UnityEngine.UI;


public class WelrinorImage : MonoBehaviour
{
    private Image img;
    private SpriteRenderer sr;

    protected void Awake()
    {
        img = GetComponent<Image>();
        sr = GetComponent<SpriteRenderer>();

        if (img == null && sr == null)
        {
            WelrinorLog.Error(gameObject.name + "  must have image or sprite");
            enabled = false;
        }
    }

    public void Set(Sprite sr)
    {
        if (img != null)
        {
            img.sprite = sr;
        }

        if (this.sr != null)
        {
            this.sr.sprite = sr;
        }
    }

    public Sprite Get()
    {
        // The Image takes priority when both are present.
        if (img != null)
            return img.sprite;

        if (sr != null)
            return sr.sprite;

        return null;
    }
}
