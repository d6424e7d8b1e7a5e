/*
 * Each time the panel is enabled, it asks UnlockManager whether its booster is unlocked. It shows
 * the enableWithBoost objects when the booster is unlocked and the disableWithBoost objects when
 * it is not, so exactly one group is visible.
 */
using UnityEngine;
using Welrinor;

/// <summary>
/// BoosterInfoUI popup class.
/// </summary>
public class BoosterInfoUI : MonoBehaviour
{
    [SerializeField]
    private BoostType myBoost;

    [SerializeField]
    private GameObject[] enableWithBoost;

    [SerializeField]
    private GameObject[] disableWithBoost;

	void OnEnable()
    {
        bool isUnlocked = WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(myBoost);
		for (int i = 0; i < enableWithBoost.Length; i++) 
		{
            enableWithBoost[i].SetActive(isUnlocked);
		}
		for (int i = 0; i < disableWithBoost.Length; i++) 
		{
            disableWithBoost[i].SetActive(!isUnlocked);
		}
	}
}
