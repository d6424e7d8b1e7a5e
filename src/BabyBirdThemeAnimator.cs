/*
 * Obsolete-marked component that resolves a theme name from the scene's selected baby bird.
 */
using Welrinor;
using UnityEngine;

[System.Obsolete("Not using")]
public class BabyBirdThemeAnimator : MonoBehaviour
{
    private void OnEnable()
    {
        this.Refresh();
    }

    /// <summary>
    /// Returns the selected bird's theme name; without a scene manager, or when the selection is
    /// FlyAway_BirdNone, it falls back to FlyAway_Bird_Purple.
    /// </summary>
    private string GetThemeSuffix()
    {
        if (WelrinorSingletonScene<LevelCharacterManager>.HasInstance &&
            WelrinorSingletonScene<LevelCharacterManager>.Instance.selectedBabyBird.me != RescueBirdTheme.FlyAway_BirdNone)
        {
            return WelrinorSingletonScene<LevelCharacterManager>.Instance.selectedBabyBird.me.ToString();
        }

        return RescueBirdTheme.FlyAway_Bird_Purple.ToString();
    }

    private void Refresh()
    {
    }
}
