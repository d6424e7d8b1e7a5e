/*
 * Shows this object only when GiftSharingManager allows gift sharing; otherwise it deactivates
 * itself each time it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftSharingIcon : MonoBehaviour
{
    private void OnEnable()
    {
        gameObject.SetActive(GiftSharingManager.Instance.CanAwardGift());
    }
}
