/*
 * One selectable gift box in the free-gift popup. FreeGiftUI spawns it, assigns its reward index
 * and icon, and turns clicking on or off. OnCollectReward sets the animator's reveal flag and
 * locks all boxes. AnimEvent_GiveSelectedReward passes the index and position to FreeGiftUI and
 * marks the box collected. Uncollected boxes later play reveal_without_flash, and
 * AnimEvent_ShowUncollectedReward shows their reward object.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

public class GiftBox : MonoBehaviour
{
    [SerializeField]
    private FreeGiftUI freeGiftUI;
    [SerializeField]
    private Animator animController;
    [SerializeField]
    private GameObject rewardObj;
    [SerializeField]
    private Image rewardImage;
    [SerializeField]
    private TextMeshProUGUI rewardQuantityText;
    [SerializeField]
    private Button button;
    private bool collected = false;

    private int myRewardIndex = -1;
    public int MyRewardIndex => myRewardIndex;

    public void Spawn()
    {
        gameObject.SetActive(true);
    }

    public void SetInteractable(bool value)
    {
        button.interactable = value;
    }

    public void ShowUncollectedReward()
    {
        if (collected)
            return;
        animController.SetBool("reveal_without_flash", true);
    }

    public void Reset()
    {
        gameObject.SetActive(false);
        transform.localEulerAngles = Vector3.zero;
        collected = false;
        // -1 marks a box with no reward assigned until SetReward runs.
        myRewardIndex = -1;
    }

    public void SetReward(int index, GiftManager.GiftReward giftReward)
    {
        myRewardIndex = index;
        // A quantity of 1 shows no number, while 5 shows "5".
        rewardQuantityText.text = giftReward.quantity == 1 ? string.Empty : giftReward.quantity.ToString();
        rewardImage.sprite = WelrinorSingleton<GiftManager>.Instance.GetGiftIcon(giftReward.type);
        rewardObj.SetActive(false);
    }

    public void OnCollectReward()
    {
        animController.SetBool("reveal",true);
        freeGiftUI.OnSelectReward();
    }

    private void AnimEvent_GiveSelectedReward()
    {
        freeGiftUI.GiveReward(MyRewardIndex, transform.position);
        // Clearing reveal after handing over the reward leaves the flag unset for the next
        // opening; collected keeps this box out of ShowUncollectedReward.
        animController.SetBool("reveal", false);
        collected = true;
    }

    private void AnimEvent_ShowUncollectedReward()
    {
        rewardObj.SetActive(true);
    }
}
