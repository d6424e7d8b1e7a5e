/*
 * Drives a tabbed browser for characters, rescue birds, enemies and animals, where Next and Prev
 * step through a fixed order of themes for the selected tab. Show wraps the shared index into that
 * tab's order array and calls the Set overload for the theme's type. Each Set writes the name,
 * shows the lock state with the unlock level from UnlockManager, and asks CharactersUI to preview
 * the theme. SelectClicked applies the current entry through BubbleThemeManager for the character
 * and enemy tabs, then redraws. One index is kept across all tabs, so after a tab change it is
 * wrapped again by the next Show.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Welrinor;
public class TabManager : MonoBehaviour
{
    public enum TabType
    {
        NONE,
        CHARACTER,
        BABY_BIRD,
        DRAGON,
        ANIMALS
    }

    [System.Serializable]
    public class CharacterLockedIcons
    {
        public Sprite bear;
        public Sprite cat;
        public Sprite fox;
        public Sprite rabbit;
        public Sprite squirrel;
        public Sprite raccoon;
    }

    public TextMeshProUGUI tabText;
    public Image lockedImg;
    public WelrinorText nameText;
    public WelrinorText lockDesc;

    public GameObject lockObj;
    public GameObject selectObj;
    public GameObject selectedObj;

    public CharacterLockedIcons characterLockedIcon;

    /// <summary>
    /// Shared by all tabs and wrapped only inside Show, and only for tabs other than NONE; Next and
    /// Prev move it one step before that wrap.
    /// </summary>
    private int index;
    public TabType selectedTab;

    TabButton[] tabButtons;
    /// <summary>
    /// Display order, not enum order; SelectClicked reads the same index from this array to pick
    /// the theme to apply.
    /// </summary>
    private CharacterTheme[] characterOrder = new CharacterTheme[] {
        CharacterTheme.Random, CharacterTheme.PlrCharacter_1, CharacterTheme.PlrCharacter_3, CharacterTheme.PlrCharacter_4,
        CharacterTheme.PlrCharacter_2
    };

    private RescueBirdTheme[] babyBirdOrder = new RescueBirdTheme[] {
        RescueBirdTheme.FlyAway_Bird_Pink, RescueBirdTheme.Attacking_Bird_First,
        RescueBirdTheme.FlyAway_Bird_Blue, RescueBirdTheme.FlyAway_Bird_Green,
        RescueBirdTheme.FlyAway_Bird_Yellow, RescueBirdTheme.Attacking_Bird_Second,
        RescueBirdTheme.FlyAway_Bird_Purple, RescueBirdTheme.FlyAway_Bird_Red,
    };

    private EnemyTheme[] dragonOrder = new EnemyTheme[]
    {
        EnemyTheme.Random, EnemyTheme.Minion_First, EnemyTheme.Minion_Second,
        EnemyTheme.Minion_Third, EnemyTheme.MiniBoss, EnemyTheme.Boss
    };

    private Animals[] animalsOrder = new Animals[]
    {
        Animals.AniObsolete3, Animals.Bg_Creature_2, Animals.AniObsolete4, 
        Animals.Bg_Creature_1, Animals.AniObsolete1, Animals.AniObsolete2, 
        Animals.Bg_Creature_3, Animals.Bg_Creature_4, 
    };


    /// <summary>
    /// Returns the localized tab title; NONE and any other value give an empty string.
    /// </summary>
    public static string GetName(TabType tabType) 
    {
        switch(tabType) {
            case TabType.CHARACTER: return TextStrings.Get(Google2u.Localization.rowIds.ID_CHARACTER);
            case TabType.BABY_BIRD: return TextStrings.Get(Google2u.Localization.rowIds.ID_BUBBLE_BIRD);
            case TabType.DRAGON: return TextStrings.Get(Google2u.Localization.rowIds.ID_DRAGON);
            case TabType.ANIMALS: return TextStrings.Get(Google2u.Localization.rowIds.ID_SPY);

        }
        return string.Empty;
    }

    public void Next()
    {
        index++;
        Show();
    }
    public void Prev()
    {
        index--;
        Show();
    }

    private void Show()
    {
        // All three state objects are hidden first, so each Set only has to turn on the ones that
        // apply.
        lockObj.SetActive(false);
        selectedObj.SetActive(false);
        selectObj.SetActive(false);

        if (selectedTab == TabType.CHARACTER)
        {
            // Wraps one step past either end: with five characters, index -1 becomes (-1+5)%5 = 4
            // and index 5 becomes 10%5 = 0. Adding Length once covers indexes only down to
            // -Length.
            index = ((index + characterOrder.Length) % characterOrder.Length);
            var myTheme = characterOrder[index];
            Set(myTheme);
        }
        else if (selectedTab == TabType.BABY_BIRD)
        {
            index = ((index + babyBirdOrder.Length) % babyBirdOrder.Length);
            var myTheme = babyBirdOrder[index];
            Set(myTheme);
        }
        else if (selectedTab == TabType.DRAGON)
        {
            index = ((index + dragonOrder.Length) % dragonOrder.Length);
            var myTheme = dragonOrder[index];
            Set(myTheme);
        }
        else if (selectedTab == TabType.ANIMALS)
        {
            index = ((index + animalsOrder.Length) % animalsOrder.Length);
            var myTheme = animalsOrder[index];
            Set(myTheme);
        }
    }

    /// <summary>
    /// Unlocked characters get the select button and a live preview; locked ones close every
    /// preview and show a static locked picture instead.
    /// </summary>
    private void Set(CharacterTheme myTheme)
    {
        nameText.Set(myTheme.GetName());
        if (UnlockManager.Instance.IsUnlocked(myTheme))
        {
            lockedImg.gameObject.SetActive(false);
            selectObj.SetActive(true);
            WelrinorSingletonSafe<CharactersUI>.Instance.Show(myTheme, false);
        }
        else
        {
            WelrinorSingletonSafe<CharactersUI>.Instance.CloseAll();
            lockObj.SetActive(true);
            lockedImg.sprite = GetSprite(myTheme);
            lockedImg.gameObject.SetActive(true);
            // The bare level label is set first so it still shows when UnlockManager has no entry;
            // with an entry of 25 the text becomes the label followed by " 25".
            lockDesc.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_LEVEL));
            if (UnlockManager.HasInstance && UnlockManager.Instance.characterThemeUnlockMap != null && UnlockManager.Instance.characterThemeUnlockMap.ContainsKey(myTheme))
                lockDesc.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_LEVEL) + " " + UnlockManager.Instance.characterThemeUnlockMap[myTheme]);
        }
    }

    /// <summary>
    /// Any theme outside the four player characters, such as Random, logs an error and falls back
    /// to the fox sprite.
    /// </summary>
    private Sprite GetSprite(CharacterTheme me)
    {
        switch (me)
        {
            case CharacterTheme.PlrCharacter_1: return characterLockedIcon.fox;
            case CharacterTheme.PlrCharacter_2: return characterLockedIcon.squirrel;
            case CharacterTheme.PlrCharacter_3: return characterLockedIcon.rabbit;
            case CharacterTheme.PlrCharacter_4: return characterLockedIcon.bear;
        }
        WelrinorLog.Error("TabManager: Unlock Character: " + me, null);
        return characterLockedIcon.fox;
    }

    /// <summary>
    /// Unlike characters, birds get no select button, and their preview is shown whether locked or
    /// not.
    /// </summary>
    private void Set(RescueBirdTheme myTheme)
    {
        nameText.Set(myTheme.GetName());
        if (!UnlockManager.Instance.IsUnlocked(myTheme))
        {
            lockObj.SetActive(true);
            lockDesc.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_LEVEL));
            if (UnlockManager.HasInstance && UnlockManager.Instance.babyBirdThemeUnlockMap != null && UnlockManager.Instance.babyBirdThemeUnlockMap.ContainsKey(myTheme))
                lockDesc.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_LEVEL) + " " + UnlockManager.Instance.babyBirdThemeUnlockMap[myTheme]);
        }
        WelrinorSingletonSafe<CharactersUI>.Instance.Show(myTheme);
    }

    private void Set(EnemyTheme myTheme) 
    {
        nameText.Set(myTheme.GetName());
        if (!UnlockManager.Instance.IsUnlocked(myTheme))
        {
            lockObj.SetActive(true);
            lockDesc.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_LEVEL));
            if (UnlockManager.HasInstance && UnlockManager.Instance.dragonThemeUnlockMap != null && UnlockManager.Instance.dragonThemeUnlockMap.ContainsKey(myTheme))
                lockDesc.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_LEVEL) + " " + UnlockManager.Instance.dragonThemeUnlockMap[myTheme]);
        }
        else if (myTheme == BubbleThemeManager.Instance.dragTheme)
        {
            selectedObj.SetActive(true);
        }
        else
        {
            selectObj.SetActive(true);
        }
        WelrinorSingletonSafe<CharactersUI>.Instance.Show(myTheme);
    }

    /// <summary>
    /// Same flow as the bird overload: lock text when locked, preview always.
    /// </summary>
    private void Set(Animals myTheme)
    {
        nameText.Set(myTheme.GetName());
        if (!UnlockManager.Instance.IsUnlocked(myTheme))
        {
            lockObj.SetActive(true);
            lockDesc.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_LEVEL));
            if (UnlockManager.HasInstance && UnlockManager.Instance.animalUnlockMap != null && UnlockManager.Instance.animalUnlockMap.ContainsKey(myTheme))
                lockDesc.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_LEVEL) + " " + UnlockManager.Instance.animalUnlockMap[myTheme]);
        }
        WelrinorSingletonSafe<CharactersUI>.Instance.Show(myTheme);
    }

    /// <summary>
    /// Only character and enemy themes can be applied; other tabs log an error. Show runs
    /// afterwards so the markers and preview are redrawn after the theme change.
    /// </summary>
    public void SelectClicked()
    {
        if (selectedTab == TabType.CHARACTER)
        {
            BubbleThemeManager.Instance.SetTheme(characterOrder[index]);
        }
        else if (selectedTab == TabType.DRAGON)
        {
            BubbleThemeManager.Instance.SetTheme(dragonOrder[index]);
        }
        else
        {
            WelrinorLog.Error("Unknown tab: " + selectedTab + " pressing select button", null);
        }
        Show();
    }

    public void Close() 
    {
        // Hides every preview that the Set overloads opened.
        WelrinorSingletonSafe<CharactersUI>.Instance.CloseAll();
    }
}
