/*
 * A button that shows a coming-soon dialog with the time left until new levels. It responds only
 * once the highest unlocked level reaches 4000.
 */
using System;
using UnityEngine;
using rowIds = Google2u.Localization.rowIds;
using Welrinor;

public class ComingSoonButton : WelrinorButtonInteractable
{
    #region Protected Methods
    protected override void OnClick()
    {
        if (WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked >= 4000)
        {
            base.OnClick();
            ShowComingSoonDialog();
        }
    }

    public static void ShowComingSoonDialog()
    {
        // Starts as a single space so the countdown is separated from the message. Once the
        // release time has passed, only the space is appended.
        var remainingTime = " ";
        var nextLevelReleaseTime = WelrinorSingleton<ConfigDownloader>.Instance.config.setting.NewLevelsTime;
        if (nextLevelReleaseTime > DateTime.UtcNow)
        {
            remainingTime += nextLevelReleaseTime.Subtract(DateTime.UtcNow).ToWelrinorString();
        }
        WelrinorSingletonSafe<WelrinorDialog>.Instance.Show(TextStrings.Get(rowIds.ID_ALL_LEVELS_COMPLETED) + remainingTime, TextStrings.Get(rowIds.ID_THANK_YOU) + "!",null, true, WelrinorSingletonSafe<SpriteLoader>.Instance.others.comingSoon, TweenMe.ShowEffect.Scale0to1);
    }
    #endregion
}
