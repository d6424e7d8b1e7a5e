/*
 * Stores the chosen character theme and enemy theme as ints in ObscuredPrefs. CheckTheme turns
 * None into Random for both themes. Each SetTheme overload saves only its own theme, then fires
 * ThemeChanged.
 */
using System;
using Welrinor;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Google2u;

public class BubbleThemeManager : WelrinorSingleton<BubbleThemeManager> {
    private const string    PP_KEY_CHARACTER_THEME = "CharacterTheme";

    private const string    PP_KEY_DRAGON_THEME = "DragonTheme";

    public static Action    ThemeChanged = () => { };

    public CharacterTheme charTheme;

    public EnemyTheme dragTheme;

    /// <summary>
    /// Both themes are restored; the dragon's is read first so CheckTheme keeps it.
    /// </summary>
    public void Initialize() {
        // The enemy theme is assigned directly here. Its None-to-Random change is saved only when
        // SetTheme(EnemyTheme) runs.
        dragTheme = (EnemyTheme)ObscuredPrefs.GetInt(PP_KEY_DRAGON_THEME, (int)EnemyTheme.None);
        SetTheme((CharacterTheme)ObscuredPrefs.GetInt(PP_KEY_CHARACTER_THEME, (int)CharacterTheme.None));
    }

    public void SetTheme(CharacterTheme charTheme) {
        this.charTheme = charTheme;
        CheckTheme();

        ObscuredPrefs.SetInt(PP_KEY_CHARACTER_THEME, (int)this.charTheme);
        ThemeChanged();
    }

    public void SetTheme(EnemyTheme dragTheme) {
        this.dragTheme = dragTheme;
        CheckTheme();

        ObscuredPrefs.SetInt(PP_KEY_DRAGON_THEME, (int)this.dragTheme);
        ThemeChanged();
    }

    /// <summary>
    /// Runs before each save, so None is never written by a setter.
    /// </summary>
    private void CheckTheme() {
        if(charTheme == CharacterTheme.None) {
            charTheme = CharacterTheme.Random;
        }

        if(dragTheme == EnemyTheme.None) {
            dragTheme = EnemyTheme.Random;
        }
    }
}
