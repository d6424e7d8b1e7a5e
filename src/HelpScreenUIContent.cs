/*
 * Builds and shows the help list: three pre-level boosts, four power-ups and eight bubble types.
 * It then arranges the section headers around those items. The list is built on the first Show and
 * rebuilt whenever the language changes, so names and descriptions follow the current language.
 * Close plays the closing tween and then destroys this object, which HelpScreenUI relies on to
 * reload it later.
 */
using System.Collections.Generic;
using Google2u;
using Welrinor;
using UnityEngine;

public class HelpScreenUIContent : MonoBehaviour
{
    public PlaneTweener myTweener;
    public ScrollableItemsManager manager;

    [SerializeField]
    private ScrollableItemUI headerPreHelper, headerPowerUps, headerBubbles, levelUp;
    private List<ScrollableItem> bubbleItems = new List<ScrollableItem>();

    private static readonly BoostType[] validPreLevelBoostTypes = new[] { BoostType.Arrow, BoostType.DoubleScore, BoostType.PlusBalls };

    private static readonly BoostType[] validPowerupBoostTypes = new[]
    {
        BoostType.Bomb, BoostType.Magic, BoostType.Fireball, BoostType.Snake
    };

    private static readonly BubbleType[] validBubbleTypes = new[]
    {
        BubbleType.BLACK_STONE, BubbleType.THUNDERBALL, BubbleType.STAR_BUBBLE, BubbleType.FROST_BUBBLE, BubbleType.STONE_BUBBLE, BubbleType.SKELETON_BUBBLE, BubbleType.MUSHROOM, BubbleType.SMILEY_BUBBLE
    };

    /// <summary>
    /// The tweener is hidden until Show. Unsubscribing before subscribing keeps the handler
    /// registered only once if Awake runs again.
    /// </summary>
    public void Awake()
    {
        if (myTweener == null)
        {
            myTweener = GetComponentInChildren<PlaneTweener>();
        }

        myTweener.gameObject.SetActive(false);
        TextStrings.LanguageChanged -= InitializeNow;
        TextStrings.LanguageChanged += InitializeNow;
    }

    private void OnDestroy()
    {
        TextStrings.LanguageChanged -= InitializeNow;
    }

    /// <summary>
    /// Builds the list only while it is empty. After that, language changes are the only trigger
    /// for a rebuild.
    /// </summary>
    private void Initialize()
    {
        if (bubbleItems.Count == 0)
        {
            InitializeNow();
        }
    }

    /// <summary>
    /// Clears and refills the list in a fixed order: pre-level boosts, then power-ups, then
    /// bubbles. A locked boost shows the locked icon and the unlock text followed by its entry from
    /// boostUnlockMap, which must contain every listed boost type.
    /// </summary>
    private void InitializeNow()
    {
        bubbleItems.Clear();
        foreach (var bType in validPreLevelBoostTypes)
        {
            bubbleItems.Add(new ScrollableItem()
            {
                sprite = WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(bType) ? WelrinorSingletonSafe<SpriteLoader>.Instance.GetBoostIconSprite(bType) : WelrinorSingletonSafe<SpriteLoader>.Instance.questBoostIcon.locked,
                text = WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(bType) ? bType.GetName() + ": " + bType.GetDescription() : TextStrings.Get(Localization.rowIds.ID_UNLOCK_TEXT) + ": " + WelrinorSingleton<UnlockManager>.Instance.boostUnlockMap[bType]
            });
        }

        foreach (var bType in validPowerupBoostTypes)
        {
            bubbleItems.Add(new ScrollableItem()
            {
                sprite = WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(bType) ? WelrinorSingletonSafe<SpriteLoader>.Instance.GetBoostIconSprite(bType) : WelrinorSingletonSafe<SpriteLoader>.Instance.questBoostIcon.locked,
                text = WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(bType) ? bType.GetName() + ": " + bType.GetDescription() : TextStrings.Get(Localization.rowIds.ID_UNLOCK_TEXT) + ": " + WelrinorSingleton<UnlockManager>.Instance.boostUnlockMap[bType]
            });
        }

        foreach (var bubbleType in validBubbleTypes)
        {
            bubbleItems.Add(new ScrollableItem()
            {
                sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.GetBubbleSprite(bubbleType),
                text = NewBallHelper.GetBubbleName(bubbleType) + ": " + NewBallHelper.GetBubbleHelp(bubbleType)
            });

        }
    }

    public void Show(HelpScreenUI.TabType tab)
    {
        Initialize();

        switch (tab)
        {
            case HelpScreenUI.TabType.BALLS:
                // Moving the four headers to the end first gives them known starting positions.
                // Each SetSiblingIndex call then shifts the siblings after it, so the final layout
                // depends on the order of these calls.
                manager.Show(bubbleItems);
                // Ugly, but effective!
                levelUp.transform.SetAsLastSibling();
                headerBubbles.transform.SetAsLastSibling();
                headerPowerUps.transform.SetAsLastSibling();
                headerPreHelper.transform.SetAsLastSibling();

                headerBubbles.transform.SetSiblingIndex(8);
                levelUp.transform.SetSiblingIndex(4);
                headerPowerUps.transform.SetSiblingIndex(4);
                headerPreHelper.transform.SetSiblingIndex(0);
                break;

            default:
                WelrinorLog.Error(gameObject.name + " Unknown tab type: " + tab);
                break;
        }

        myTweener.gameObject.SetActive(true);
        myTweener.Show();
    }

    /// <summary>
    /// The explicit this == null check uses Unity's null check, so Close does nothing on an already
    /// destroyed instance. The object is destroyed only once the tween's close callback runs.
    /// </summary>
    public void Close()
    {
        if (this == null)
        {
            return;
        }

        if (myTweener != null)
        {
            myTweener.Close(() => DestroyImmediate(gameObject));
        }
    }
}
