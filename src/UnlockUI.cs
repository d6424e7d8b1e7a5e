/*
 * Shows one popup for an unlockable item and picks its text by asking UnlockManager whether the
 * item is unlocked yet. Each Unlock* method fills the title and description: a message with the
 * unlock level when locked, and the name or description when unlocked. It then loads a Spine
 * skeleton through SetSpineObject, or for boosts uses the child BoostItem, and calls Show. Show
 * toggles the matching content, tweens in, may schedule Close after MAX_LIFE seconds and plays the
 * sound only for unlocked items.
 */
using System;
using Welrinor;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Controls: Dragon, Minion & Boss "meet" popups, Character "unlock" popups
/// </summary>
public class UnlockUI : WelrinorSingletonSafe<UnlockUI>
{
    [SerializeField]
    GameObject spineParentObject;
    [SerializeField]
    SkeletonGraphic graphicsSpineAnim;
    [SerializeField]
    GameObject shadowObj;

    [SerializeField]
    WelrinorAudioSource welrinorAudioSource;

    float playableCharacterScale = 0.8f;
    float bossScale = 0.25f;
    float minibossScale = 0.25f;
    float minionScale = 1.4f;
    float bgAnimalScale = 0.65f;
    float rescuedAnimalScale = 2.5f;

    /// <summary>
    /// Seconds an autoHide popup stays open before it closes itself.
    /// </summary>
    const  float MAX_LIFE = 10f;

	public const float CHARACTER_UI_OPEN_TWEEN_DELAY_MULTI = 0.6f;

    /// <summary>
    /// true in GetComponentInChildren finds the BoostItem even while it is inactive; the
    /// RectTransform is cached for the pivot set in Show.
    /// </summary>
    void Awake()
    {
        base.Awake();

        boostItem = GetComponentInChildren<BoostItem>(true);
        this.myTweener.gameObject.SetActive(false);
        myRect = GetComponent<RectTransform>();
    }

    public void UnlockAnimal(Animals toUnlock, WelrinorPivot pivot, bool autoHide = false)
    {
        var isUnlocked = false;
        titleText.autoSetText = false;
        if (!UnlockManager.Instance.IsUnlocked(toUnlock))
        {
            titleText.Set((toUnlock.GetName()).ValidateRTL());
            // The level is put into the tagged template after ValidateRTL, e.g. 18 becomes the
            // number inside the size and color tags, and then into the localized text. The lookup
            // needs toUnlock to be a key of animalUnlockMap, since a missing key throws
            // KeyNotFoundException.
            descriptionText.Set((TextStrings.GetFmt(Google2u.Localization.rowIds.ID_MEET_AT_LEVEL, "<size=60><color=#E52C2CFF>$</color></size>"
                .ValidateRTL().Replace("$", UnlockManager.Instance.animalUnlockMap[toUnlock].ToString()))));
        }
        else
        {
            // Unlocked: the title goes back to its automatic text and the name moves to the
            // description.
            isUnlocked = true;
            titleText.autoSetText = true;
            titleText.Refresh();

            descriptionText.Set((toUnlock.GetName()).ValidateRTL());
        }
        
        SetSpineObject(bgAnimalScale * Vector3.one, SpineLoader.Instance.GetSkeletonData(toUnlock));
        Show(null, WelrinorPivot.None, false, autoHide, isUnlocked);
    }

    /// <summary>
    /// Boosts show the BoostItem instead of Spine, so Show gets isBoost true. The ContainsKey check
    /// sends a boost with no level, which IsUnlocked reports as locked, to the branch that shows
    /// its description.
    /// </summary>
    public void UnlockBoost(BoostType toUnlock, WelrinorPivot pivot, bool autoHide = false)
    {
        var isUnlocked = false;
        titleText.autoSetText = false;
        boostItem.me = toUnlock;
        titleText.Set((toUnlock.GetName()).ValidateRTL());
        if (!UnlockManager.Instance.IsUnlocked(toUnlock) && UnlockManager.Instance.boostUnlockMap.ContainsKey(toUnlock))
        {
            descriptionText.Set((TextStrings.GetFmt(Google2u.Localization.rowIds.ID_MEET_AT_LEVEL, 
                ("<size=60><color=#E52C2CFF>$</color></size>").ValidateRTL().Replace("$", UnlockManager.Instance.boostUnlockMap[toUnlock].ToString()))));
        }
        else
        {
            isUnlocked = true;
            descriptionText.Set(toUnlock.GetDescription());
        }
        Show(null, pivot, true, autoHide, isUnlocked);
    }

    public void UnlockCharacterTheme(CharacterTheme toUnlock, WelrinorPivot pivot, bool autoHide = false)
    {
        var isUnlocked = false;
        titleText.autoSetText = false;
        if (!UnlockManager.Instance.IsUnlocked(toUnlock) && UnlockManager.Instance.characterThemeUnlockMap.ContainsKey(toUnlock))
        {
            titleText.Set((toUnlock.GetName()).ValidateRTL());
            descriptionText.Set((TextStrings.GetFmt(Google2u.Localization.rowIds.ID_MEET_AT_LEVEL, "<size=60><color=#E52C2CFF>$</color></size>".ValidateRTL().Replace("$", UnlockManager.Instance.characterThemeUnlockMap[toUnlock].ToString()))));
        }
        else
        {
            isUnlocked = true;
            titleText.autoSetText = true;
            titleText.Refresh();
            descriptionText.Set((toUnlock.GetName()).ValidateRTL());
        }

        SetSpineObject(playableCharacterScale * Vector3.one, SpineLoader.Instance.GetSkeletonData(toUnlock), false);
        Show(null, pivot, false, autoHide, isUnlocked);
    }
	 
    public void ShowDragonMeet(EnemyTheme toShow, string title, string desc, WelrinorPivot pivot, bool autoHide = false)
    {
        titleText.autoSetText = false;
        titleText.Set(title);
        descriptionText.Set(desc);

        var isBoss = (toShow == EnemyTheme.Boss);
        // Multiplying by (-1, 1, 0) mirrors the skeleton horizontally: a boss gets (-0.25, 0.25,
        // 0) and any other enemy (-1.4, 1.4, 0). Show runs without playUnlockClip, so this popup
        // is silent.
        var scale = (isBoss ? bossScale : minionScale) * (-Vector3.right + Vector3.up);
        SetSpineObject(scale, SpineLoader.Instance.GetSkeletonData(toShow), false);
        Show(null, pivot, false, autoHide);
    }

    public void UnlockDragonTheme(EnemyTheme toUnlock, WelrinorPivot pivot, bool autoHide = false)
    {
        var isUnlocked = false;
        titleText.autoSetText = false;
        if (!UnlockManager.Instance.IsUnlocked(toUnlock) && UnlockManager.Instance.dragonThemeUnlockMap.ContainsKey(toUnlock))
        {
            titleText.Set((toUnlock.GetName()).ValidateRTL());
            descriptionText.Set((TextStrings.GetFmt(Google2u.Localization.rowIds.ID_MEET_AT_LEVEL, "<size=60><color=#E52C2CFF>$</color></size>".ValidateRTL().Replace("$", UnlockManager.Instance.dragonThemeUnlockMap[toUnlock].ToString()))));
        }
        else
        {
            isUnlocked = true;
            titleText.autoSetText = true;
            titleText.Refresh();

            descriptionText.Set((toUnlock.GetName()).ValidateRTL());
        }

        var isBoss = (toUnlock == EnemyTheme.Boss);
        var scale = (isBoss ? bossScale : minionScale) * (-Vector3.right + Vector3.up);
        SetSpineObject(scale, SpineLoader.Instance.GetSkeletonData(toUnlock), false);
        Show(null, WelrinorPivot.None, false, autoHide, isUnlocked);
    }

    public void UnlockBabyBirdTheme(RescueBirdTheme toUnlock, WelrinorPivot pivot, bool autoHide = false)
    {
        var isUnlocked = false;
        titleText.autoSetText = false;
        if (!UnlockManager.Instance.IsUnlocked(toUnlock) && UnlockManager.Instance.babyBirdThemeUnlockMap.ContainsKey(toUnlock))
        {
            titleText.Set((toUnlock.GetName()));
            descriptionText.Set((TextStrings.GetFmt(Google2u.Localization.rowIds.ID_MEET_AT_LEVEL, "<size=60><color=#E52C2CFF>$</color></size>".ValidateRTL().Replace("$", UnlockManager.Instance.babyBirdThemeUnlockMap[toUnlock].ToString()))));
        }
        else
        {
            isUnlocked = true;
            titleText.autoSetText = true;
            titleText.Refresh();

            descriptionText.Set((toUnlock.GetName()));
        }

        SetSpineObject(rescuedAnimalScale * Vector3.one, SpineLoader.Instance.GetSkeletonData(toUnlock));
        Show(null, WelrinorPivot.None, false, autoHide, isUnlocked);
    }

    /// <summary>
    /// Content is either the BoostItem or the Spine parent, never both.
    /// </summary>
    void Show(Action onShow, WelrinorPivot pivot = WelrinorPivot.None, bool isBoost = false, bool autoHide = false, bool playUnlockClip = false)
    {
        boostItem.gameObject.SetActive(isBoost);
        spineParentObject.SetActive(!isBoost);

        gameObject.SetActive(true);

        if (!pivot.IsNone())
        {
            myRect.pivot = pivot.ToVector2();
        }

        // Cancelling first drops any tween or autoHide timer left by an earlier popup, so an old
        // timer cannot close this one early.
        LeanTween.cancel(gameObject);
        myTweener.Show(() =>
        {
            // The Unity destroyed-object check guards against the popup being destroyed before the
            // show tween ends.
            if (this == null)
                return;

            if (onShow != null)
                onShow();
        });

        if (autoHide)
        {
            // setUseEstimatedTime lets the delay count real time, so it still fires while
            // Time.timeScale is 0.
            LeanTween.delayedCall(gameObject, MAX_LIFE, () =>
            {
                Close();
            }).setUseEstimatedTime(true);
        }

        if (playUnlockClip)
        {
            welrinorAudioSource.Play();
        }
    }

    /// <summary>
    /// Initialize(true) rebuilds the graphic from the newly assigned data; AnimationState is
    /// checked before the looping Idle animation is set on track 0.
    /// </summary>
    void SetSpineObject(Vector3 scale, SkeletonDataAsset skeletonDataAsset, bool showShadow = true)
    {                                        
        shadowObj.SetActive(showShadow);
        graphicsSpineAnim.transform.localScale = scale;
        graphicsSpineAnim.skeletonDataAsset = skeletonDataAsset;
        graphicsSpineAnim.Initialize(true);
        if(graphicsSpineAnim.AnimationState != null)
            graphicsSpineAnim.AnimationState.SetAnimation(0, "Idle", true);
    }

    /// <summary>
    /// Calling OnDisable cancels this object's tweens, including a pending autoHide Close, before
    /// the close tween starts; the Spine parent is hidden only when that tween completes.
    /// </summary>
    public void Close()
    {
        if (this == null)
            return;

        OnDisable();
        if (CharactersUI.HasInstance)
            CharactersUI.Instance.CloseAll();

        if (myTweener != null)
        {
            myTweener.Close(() =>
            {
                spineParentObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Runs when Unity disables the object too, so pending tweens on it are dropped.
    /// </summary>
    void OnDisable()
    {
        LeanTween.cancel(gameObject);
    }

    public PlaneTweener myTweener;
    public G2UText titleText;
    public WelrinorText descriptionText;
    public BoostItem boostItem;
    RectTransform myRect;
}
