/*
 * Dresses the level scene for the current region. On enable it maps the level to a view index, and
 * shortly after it applies that view's top background, music and wall tint. Views come from
 * SpriteLoader, and empty asset names fall back to default names.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Welrinor;

public class LevelThemeManager : MonoBehaviour
{
    public SpriteRenderer topBg;
    public SpriteRenderer[] walls;

    public SpriteLoader.GameView[] views
    {
        get
        {
            return WelrinorSingletonSafe<SpriteLoader>.Instance.views;
        }
    }

    /// <summary>
    /// Fallback names used when a view's names are empty or the index is out of range.
    /// </summary>
    const string DEFAULT_BG = "upper-beach";
    const string DEFAULT_PIPE = "upper-beach-pipe";
    const string DEFAULT_CLIP = "Farm12";


    Color gray = new Color(0.1f, 0.1f, 0.1f, 0.6f);
    Color black = new Color(0.1f, 0.1f, 0.1f, 1.0f);
    Color white = Color.white;
    Color blue = Color.blue;


    void OnEnable()
    {
        // An out-of-range region index is logged and reset to 0. In test builds a random view is
        // chosen instead.
        int index = UnlockManager.Instance.GetMyRegion(GlobalData.GetCurrentLevel());
        if (index < 0 || index >= views.Length)
        {
            WelrinorLog.Error("Invalid Index: " + index + " for level : " + GlobalData.GetCurrentLevel());
            index = 0;
        }
        if (AppConfig.TEST)
        {
            index = Random.Range(0, views.Length);
        }
        // Activation runs from a coroutine about 0.01 seconds later, so the object must stay
        // active until then for it to happen.
        DelayCall(0.01f, delegate()
        {
            Activate(index);
        });
        
    }

    public void Activate(int index)
    {
        // For an out-of-range index only the top background is set, through ResourceLoader. Music
        // and wall colors are left as they were.
        if (index < 0 || index >= views.Length)
        {
            WelrinorLog.Error("Invalid index to activate: " + index);
            topBg.sprite = ResourceLoader.Instance.GetSprite(DEFAULT_BG, false);
            return;
        }

        // Empty background or clip names are replaced with the defaults before any asset is
        // loaded.
        SpriteLoader.GameView view = views[index];

        // Sanity
        if (string.IsNullOrEmpty(view.topBgName))
        {
            WelrinorLog.Error("Top bg name is empty: " + index);
            view.topBgName = DEFAULT_BG;
        }
        if (string.IsNullOrEmpty(view.bgClipName))
        {
            WelrinorLog.Error("Top bg clip name is empty: " + index);
            view.bgClipName = DEFAULT_CLIP;
        }

        topBg.sprite = WelrinorAssetBundleManager.Instance.GetGameBg(view.topBgName);

        AudioClip clip = WelrinorAssetBundleManager.Instance.GetGameMusic(view.bgClipName);
        BgMusicManager.Instance.PlayGameClip(clip);

        // ORIGINAL maps to a translucent dark gray. A wall color outside the four handled values
        // leaves each wall's color unchanged.
        foreach (SpriteRenderer wall in walls)
        {
            if (view.wallColor == WallColor.ORIGINAL)
            {
                wall.color = gray;
            }
            else if (view.wallColor == WallColor.WHITE)
            {
                wall.color = white;
            }
            else if (view.wallColor == WallColor.BLACK)
            {
                wall.color = black;
            }
            else if (view.wallColor == WallColor.BLUE)
            {
                wall.color = blue;
            }
        }
    }

    /// <summary>
    /// Only the top sprite is applied.
    /// </summary>
    public void Set(Sprite top, Sprite bottom, Sprite pipe)
    {
        topBg.sprite = top;
    }

    void DelayCall(float delay, System.Action onComplete)
    {
        StartCoroutine(_DelayCall(delay, onComplete));
    }

    IEnumerator _DelayCall(float delay, System.Action onComplete)
    {
        yield return new WaitForSeconds(delay);
        onComplete();
    }
}
