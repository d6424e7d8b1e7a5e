/*
 * On wake, removes its game object when ads cannot be shown or no level is unlocked yet
 * (MaxLevelUnlocked below zero).
 */
using Welrinor;
using UnityEngine;

public class NoAdsObjectOnly : MonoBehaviour
{
    /// <summary>
    /// When true the object is only deactivated and can be re-enabled later; otherwise it is
    /// destroyed.
    /// </summary>
    public bool disableOnly = false;
	// Use this for initialization
	void Awake ()
    {
        if (!WelrinorSingleton<AdvManager>.Instance.CanShowAds() || WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked < 0)
        {
            if (disableOnly)
            {
                gameObject.SetActive(false);
            }
            else
            {
                Destroy(gameObject);
            }
        }
	}	
}
