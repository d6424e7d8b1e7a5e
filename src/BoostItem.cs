/*
 * Hides this object on enable when it is restricted to unlocked boosts and the boost is locked,
 * except in test builds, and can set its Image icon.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

public class BoostItem : MonoBehaviour {
    public BoostType me;
    public bool unlockedOnly;
    public bool setMyIcon;

    void OnEnable() {
        if (!AppConfig.TEST && unlockedOnly) {
            if (!WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(me)) {
                gameObject.SetActive(false);
            }
        }

        if (setMyIcon) {
            GetComponent<Image>().sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.GetBoostIconSprite(me);
        }
    }
}
