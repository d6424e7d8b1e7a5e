/*
 * Singleton host that loads the LanguageUIContent prefab from Resources on the first Show, parents
 * it under itself, and reuses it on later calls.
 */
using UnityEngine;
using Welrinor;

public class LanguagePopup : WelrinorSingletonSafe<LanguagePopup>
{

    LanguageUIContent content;
    private string resourceName = "LanguageUIContent";
    public void Show()
    {
        if (content == null)
        {
            WelrinorLog.Info("Initiating Language UI");

            GameObject go = Instantiate(Resources.Load(resourceName)) as GameObject;
            go.name = resourceName;
            // Passing false keeps the prefab's local layout instead of preserving its world
            // position.
            go.transform.SetParent(this.transform, false);
            content = go.GetComponent<LanguageUIContent>();
        }

        content.Show();

    }

    public void Close()
    {
        // Before the first Show there is no content, so Close does nothing.
        if (content != null)
        {
            content.Close();
        }
    }

}
