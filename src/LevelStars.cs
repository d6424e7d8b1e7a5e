/*
 * Shows up to three star images for a level. Awake sets every slot to the empty star. SetStars
 * activates a child image with the filled sprite in each of the first star slots. GetSprite maps a
 * star count to that level's star sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

[RequireComponent(typeof(Image))]
public class LevelStars : MonoBehaviour
{
    [SerializeField]
    private Image[] stars;

    private void Awake()
    {
        stars[0].sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.emptyStar;
        stars[1].sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.emptyStar;
        stars[2].sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.emptyStar;
    }

    /// <summary>
    /// Fills slots 0 to star-1 only. A later call with a lower count does not clear slots that are
    /// already filled.
    /// </summary>
    public void SetStars(int star, int level)
    {

        for (int i = 0; i < star; ++i)
        {
            Image img = stars[i].transform.GetChild(0).GetComponent<Image>();
            img.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.fillStar;
             img.gameObject.SetActive(true);
        }
    }

    private Sprite GetSprite(int star, int level)
    {
        // Out-of-range counts are logged and clamped, for example 5 to 3 and -1 to 0.
        if (star < 0 || star > 3)
        {
            WelrinorLog.Error("Invalid number of stars: " + star);
            star = Mathf.Clamp(star, 0, 3);
        }

        if (star == 1)
        {
            return WelrinorSingletonSafe<SpriteLoader>.Instance.GetLevel(level).oneStar;
        }
        else if (star == 2)
        {
            return WelrinorSingletonSafe<SpriteLoader>.Instance.GetLevel(level).twoStar;
        }
        else if (star == 3)
        {
            return WelrinorSingletonSafe<SpriteLoader>.Instance.GetLevel(level).threeStar;
        }
        else
        {
            return WelrinorSingletonSafe<SpriteLoader>.Instance.GetLevel(level).zeroStar;
        }
    }
}
