/*
 * A singleton preview panel holding display items for baby birds, characters, dragons and animals,
 * which it collects from its children in Awake. Each Show overload hides everything, then shows
 * the first item whose me matches the requested theme, or logs an error if none matches. The
 * Random character theme goes to randomChar, which receives the full character list instead.
 */
using Welrinor;
using UnityEngine;

public class CharactersUI : WelrinorSingletonSafe<CharactersUI>
{
    public BabyBirdThemeDisplayItem[] myBabyBirds;
    public CharacterThemeDisplayItem[] mycharacters;
    public DragonThemeDisplayItem[] myDragons;
    public AnimalItem[] myAnimals;
    public RandomCharacterThemeDisplay randomChar;

    #region Unity Methods
    void Awake()
    {
        base.Awake();

        // Passing true includes inactive children, so items that start hidden are still found;
        // CloseAll then hides them all.
        myBabyBirds = GetComponentsInChildren<BabyBirdThemeDisplayItem>(true);
        mycharacters = GetComponentsInChildren<CharacterThemeDisplayItem>(true);
        myDragons = GetComponentsInChildren<DragonThemeDisplayItem>(true);
        myAnimals = GetComponentsInChildren<AnimalItem>(true);
        CloseAll();
    }
    #endregion

    public void CloseAll()
    {
        // Every category is hidden, randomChar included, so each Show call starts from an empty
        // panel.
        randomChar.gameObject.SetActive(false);
        for (int i = 0; i < myBabyBirds.Length; i++)
            myBabyBirds[i].gameObject.SetActive(false);

        for (int i = 0; i < mycharacters.Length; i++)
            mycharacters[i].gameObject.SetActive(false);

        for (int i = 0; i < myDragons.Length; i++)
            myDragons[i].gameObject.SetActive(false);

        for (int i = 0; i < myAnimals.Length; i++)
            myAnimals[i].gameObject.SetActive(false);
    }

    public void Show(RescueBirdTheme me)
    {
        CloseAll();
        foreach (var item in myBabyBirds)
        {
            if (item != null && item.me == me)
            {
                item.gameObject.SetActive(true);
                return;
            }
        }
        WelrinorLog.Error("No char found: " + me.ToString());
    }

    /// <summary>
    /// isThemeUI is passed on to the matched item's own Show. The Random case returns without
    /// searching the list.
    /// </summary>
    public void Show(CharacterTheme me, bool isThemeUI = false)
    {
        CloseAll();
        if (me == CharacterTheme.Random)
        {
            randomChar.Refresh(mycharacters);
            return;
        }
        foreach (var item in mycharacters)
        {
            if (item != null && item.me == me)
            {
                item.Show(isThemeUI);
                return;
            }
        }
        WelrinorLog.Error("No char found: " + me.ToString());
    }

    public void Show(EnemyTheme me)
    {
        CloseAll();
        foreach (var item in myDragons)
        {
            if (item != null && item.me == me)
            {
                item.gameObject.SetActive(true);
                return;
            }
        }
        WelrinorLog.Error("No char found: " + me.ToString());
    }

    public void Show(Animals me)
    {
        CloseAll();
        foreach (var item in myAnimals)
        {
            if (item != null && item.me == me)
            {
                item.gameObject.SetActive(true);
                return;
            }
        }
        WelrinorLog.Error("No char found: " + me.ToString());
    }
}
