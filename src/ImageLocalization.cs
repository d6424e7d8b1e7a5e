/*
 * In any language other than English, Start swaps in the nonEnglish sprite on the SpriteRenderer
 * or UI Image this object carries. If both exist, both are updated. English keeps the sprite
 * assigned in the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

public class ImageLocalization : MonoBehaviour

{

    public Sprite nonEnglish;

    void Start()
    {
        if (!WelrinorSingleton<TextStrings>.Instance.IsEnglish())
        {
            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                spriteRenderer.sprite = this.nonEnglish;
            }

            Image img = GetComponent<Image>();
            if (img != null)
            {
                img.sprite = this.nonEnglish;
            }
        }
    }
}
