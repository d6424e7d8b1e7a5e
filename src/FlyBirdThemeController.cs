/*
 * Holds the globally selected flying-bird theme, None until SelectRandomTheme sets it to a random
 * animal that is unlocked and that Extensions.IsFlyBird accepts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Welrinor;

public static class FlyBirdThemeController
{
    public static Animals SELECTED_ANIMAL_THEME = Animals.None;

    public static void SelectRandomTheme()
    {
        List<Animals> candidates = new List<Animals>();
        foreach (Animals animal in Enum.GetValues(typeof(Animals)))
        {
            if (Extensions.IsFlyBird(animal) && WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(animal))
            {
                candidates.Add(animal);
            }
        }
        SELECTED_ANIMAL_THEME = WelrinorRandom.pickRandom(candidates);
    }
}
