/*
 * Builds the language button list once, then animates it in and out through the PlaneTweener on
 * this object.
 */
using UnityEngine;
using System;
using Welrinor;
using Google2u;

public class LanguageUIContent : MonoBehaviour
{
    public LanguageButton buttonPrefab;
    public Transform parent;

    private PlaneTweener tweener;
    private bool isInited;

    private const string IGNORE_LANGUAGE_CODE = "Null";


    /// <summary>
    /// Runs once per instance. Walks the localization table's header value row and header code row
    /// in parallel by index. Empty names and names equal to "Null" in any letter case are skipped;
    /// each remaining column gets a LanguageButton that applies its code and then closes the list.
    /// The template prefab is hidden afterwards.
    /// </summary>
    public void Intiialize()
    {
        if (isInited)
        {
            return;
        }

        tweener = GetComponent<PlaneTweener>();

        LocalizationRow languageNames = Localization.Instance.GetRow(Localization.rowIds.HEADER_VALUE);
        LocalizationRow languageCode = Localization.Instance.GetRow(Localization.rowIds.HEADER_CODE);

        for (int i = 0; i < languageNames.Length; i++)
        {
            string languageNameText_Local= languageNames.GetStringDataByIndex(i);
            if (string.IsNullOrEmpty(languageNameText_Local) || string.Equals(languageNameText_Local, IGNORE_LANGUAGE_CODE, StringComparison.OrdinalIgnoreCase))
            {
                continue;
            }

            LanguageButton go = Instantiate(buttonPrefab);
            go.Set(languageNames.GetStringDataByIndex(i), languageCode.GetStringDataByIndex(i), Close);
            go.transform.SetParent(parent, false);
            go.gameObject.SetActive(true);

        }
        buttonPrefab.gameObject.SetActive(false);

        isInited = true;
    }

    public void Show()
    {
        // Show and Close both call Intiialize, so tweener is set whichever of them runs first.
        Intiialize();
        tweener.Show();
    }

    public void Close()
    {
        Intiialize();
        tweener.Close(() =>
        {
            // Once the close animation ends, the tweener's object is deactivated.
            tweener.gameObject.SetActive(false);
        }
        );
    }

}
