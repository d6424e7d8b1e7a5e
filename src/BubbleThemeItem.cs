/*
 * Each LateUpdate asks GetSprite for a replacement of the current sprite, on the Image and on the
 * SpriteRenderer, whichever is present. A sprite is only swapped when the lookup returns one.
 * Because GetBabyBirdThemeSprite always returns null, sprites are left unchanged.
 */
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;

[System.Obsolete("Not using BubbleThemeItem.GetBabyBirdThemeSprite returns null")]
public class BubbleThemeItem : MonoBehaviour {
    Image                   img;

    SpriteRenderer          sr;

	void Awake() {
        img = GetComponent<Image>();
        sr = GetComponent<SpriteRenderer>();
	}

    void LateUpdate() {
        if (img != null && img.sprite != null) {
            Sprite s = GetSprite(img.sprite);
            
            if (s != null) {
                img.sprite = s;
            }
        }

        if (sr != null && sr.sprite != null) {
            Sprite s = GetSprite(sr.sprite);

            if (s != null) {
                sr.sprite = s;
            }
        }
    }

    private Sprite GetSprite(Sprite currentSprite) {
        return GetBabyBirdThemeSprite(currentSprite);
    }

    public Sprite GetBabyBirdThemeSprite(Sprite currentSprite) {
        return null;
    }
}
