/*
 * Shows the rating dialog, creating the RateDialogUI prefab from Resources under this object on
 * the first Prompt and reusing it afterwards.
 */
using Welrinor;
using UnityEngine;
using UnityEngine.UI;
using SA;

public class RateDialog : WelrinorSingletonSafe<RateDialog>
{
    RateDialogUI content;

    void Start()
    {
        if (content != null && content.gameObject != null)
        {
            content.gameObject.SetActive(false);
        }
    }

    public void Prompt(){
        if(content == null)
        {
            GameObject obj = Instantiate(Resources.Load("RateDialogUI") as GameObject) as GameObject;
            obj.transform.SetParent(transform, false);
            content = obj.GetComponent<RateDialogUI>();
            // Created inactive and then activated just below, so it appears the same way as a
            // reused instance.
            obj.SetActive(false);
        }
        if (content != null && content.gameObject != null)
        {
            content.gameObject.SetActive(true);
        }
    }
}
