/*
 * Validate checks the Android store setup. It reads WelrinorLibSetting to choose Amazon
 * Underground, Amazon or Google, logs the choice, and calls CheckPackage and CheckAndroidIcon with
 * the underground flag. It then logs an error when the Ultimate Mobile platform engine doesn't
 * match that store.
 */
using Welrinor;
using UnityEngine;

public class SetAndroidPlatform : ScriptableObject
{
    #region destination platform setting
    static void CheckPackage(bool isUnderGround)
    {
    }
    #endregion

    #region destination icon setting
    static void CheckAndroidIcon(bool underground = false)
    {
    }
    #endregion

    #region validate
    public static void Validate()
    {
        if (WelrinorLibSetting.IsAmazon())
        {
            if (WelrinorLibSetting.IsAmazonUnderground())
            {
                Debug.LogWarning("--- Amazon  Underground ---");
                CheckPackage(true);
                CheckAndroidIcon(true);
            }
            else
            {
                Debug.LogWarning("--- Amazon ---");
                CheckPackage(false);
                CheckAndroidIcon(false);
            }
            // A mismatch is only logged; the setting is not changed and validation goes on.
            if (UltimateMobileSettings.Instance.PlatformEngine != UM_PlatformDependencies.Amazon)
            {
                Debug.LogError("UM is not Amazon");
            }
        }
        else
        {
            // Every non-Amazon build is checked as a Google build.
            Debug.LogWarning("--- Google ---");
            CheckPackage(false);
            CheckAndroidIcon(false);
            if (UltimateMobileSettings.Instance.PlatformEngine != UM_PlatformDependencies.GooglePlayServices)
            {
                Debug.LogError("UM is not Google");
            }
        }

        Debug.LogWarning("---Validated ---");
    }

    public static void SetFromDalmelix()
    {
    }
    #endregion
}
