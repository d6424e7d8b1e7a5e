/*
 * Cycles unlocked character themes on ThemeUI, switching every two seconds on the updater tick.
 * The parameterless Refresh rebuilds the theme list, skipping NONE and Random and preloading
 * skeleton data. The array overload gathers unlocked specific display items, which are hidden when
 * this object disables. Both reset the cycle and activate the object.
 */
using Welrinor;
using System.Collections.Generic;
using UnityEngine;

public class RandomCharacterThemeDisplay : WelrinorUpdater
{
    const float DELTA_SWITCH = 2;
    /// <summary>
    /// Starting at -3 makes the first tick switch at once, since Time.time − (−3) exceeds 2.
    /// </summary>
    float lastSwitch = -3;
    int index;
    bool isFirst;
    List<CharacterTheme> displayCharacters = new List<CharacterTheme>();
    List<CharacterThemeDisplayItem> displayItems = new List<CharacterThemeDisplayItem>();

    public void Refresh(CharacterThemeDisplayItem[] mycharacters)
    {
        displayItems.Clear();
        foreach (CharacterThemeDisplayItem c in mycharacters)
        {
            if (c != null && (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(c.me) && (c.me.IsSpecific())))
            {
                c.SetCharacterPositionAndScale(true);
                displayItems.Add(c);
            }
        }
        index = 0;
        isFirst = true;
        gameObject.SetActive(true);
    }

    public void Refresh()
    {
        displayCharacters.Clear();
        foreach (CharacterTheme t in System.Enum.GetValues(typeof(CharacterTheme)))
        {
            if(t == CharacterTheme.NONE || t == CharacterTheme.Random)
            {
                continue;
            }
            if(WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(t))
            {
                WelrinorSingletonSafe<SpineLoader>.Instance.GetSkeletonData(t);
                displayCharacters.Add(t);
            }
        }
        // With one theme there is nothing to cycle, so it is shown once here and Toggle then does
        // nothing.
        if(displayCharacters.Count == 1)
        {
            WelrinorSingletonSafe<ThemeUI>.Instance.SetUnlockedCharacter(displayCharacters[0], true);
        }
        index = 0;
        isFirst = true;
        gameObject.SetActive(true);
    }

    void OnDisable()
    {
        base.OnDisable();
        for(int i=0; i<displayItems.Count; i++)
        {
            displayItems[i].gameObject.SetActive(false);
        }
    }

    void Toggle()
    {
        // A destroyed component compares equal to null here.
        if(this == null || displayCharacters.Count <= 1)
        {
            return;
        }
        lastSwitch = Time.time;
        // The second argument is true only on the first switch after a Refresh; index wraps, so
        // with 3 themes it runs 0, 1, 2, 0.
        WelrinorSingletonSafe<ThemeUI>.Instance.SetUnlockedCharacter(displayCharacters[index], isFirst && index == 0);
        index = (index+1) % displayCharacters.Count;
        if(isFirst)
        {
            isFirst = false;
        }
    }

    protected override void WelrinorUpdate()
    {
        base.WelrinorUpdate();
        if(Time.time - lastSwitch > DELTA_SWITCH)
        {
            Toggle();
        }
    }
}
