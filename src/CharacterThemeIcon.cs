/*
 * Keeps an Image showing the selected character theme's icon. It refreshes on enable and on every
 * BubbleThemeManager.ThemeChanged while enabled.
 */
using UnityEngine;
using Welrinor;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class CharacterThemeIcon : MonoBehaviour {

    private Image iconImg;

    void Awake()
    {
        iconImg = GetComponent<Image>();
    }

    void OnEnable()
    {
        UpdateCharacterIcon();
        // The handler is removed before it is added, so repeated enables never leave a duplicate
        // subscription.
        BubbleThemeManager.ThemeChanged -= UpdateCharacterIcon;
        BubbleThemeManager.ThemeChanged += UpdateCharacterIcon;
    }

    void OnDisable()
    {
        BubbleThemeManager.ThemeChanged -= UpdateCharacterIcon;
    }

    private void UpdateCharacterIcon()
    {
        CharacterTheme charTheme = WelrinorSingleton<BubbleThemeManager>.Instance.charTheme;
        // For the Random theme an unlocked character is picked, so the icon can change on each
        // refresh.
        if (charTheme == CharacterTheme.Random)
        {
            iconImg.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.GetCharacterIcon(WelrinorSingleton<UnlockManager>.Instance.GetRandomUnlockedCharacter());
        }
        else
        {
            iconImg.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.GetCharacterIcon(charTheme);
        }
    }

}
