/*
 * Shows this object only while its own tab is selected. It animates through a TweenMe component
 * when one is present and otherwise switches the active state directly.
 */
using UnityEngine;
using Welrinor;
public class TabVisibilityItem : MonoBehaviour
{
    public TabManager.TabType me ;

    public void TabValueChanged(TabManager.TabType selectedType)
    {
        TweenMe tm = GetComponent<TweenMe>();
        if (tm != null)
        {
            if (IsItMe(selectedType))
            {
                tm.Show(null);
            }
            else
            {
                tm.Close(() => { 
                    // The object can be destroyed before the close tween finishes; Unity's null
                    // check on this then skips SetActive.
                    if (this != null)
                        gameObject.SetActive(false);
                });
            }
        }
        else
        {
            gameObject.SetActive(IsItMe(selectedType));
        }
    }

    private bool IsItMe(TabManager.TabType selectedType)
    {
        return (selectedType == me);
    }
}
