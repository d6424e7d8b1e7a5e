/*
 * Shows its content only while free social rewards are available, and for gold only when the total
 * reward is non-zero, for lives only while lives aren't full. A click opens the social rewards
 * panel for its reward type.
 */
using UnityEngine;
using Welrinor;

public class FreeSocialRewardsButton : MonoBehaviour
{

    public GameObject content;
    public RewardType reward;

    bool isStarted;


    void Start()
    {
        // OnEnable returns early until Start has run, so Start calls it to make the first check.
        isStarted = true;
        OnEnable();
    }

    void OnEnable()
    {
        if (!isStarted)
            return;

        CheckRewardsAvailable();
        // Only life buttons re-check when the life count changes.
        if (reward == RewardType.LIFE)
        {
            ItemManager.LifeChanged -= CheckRewardsAvailable;
            ItemManager.LifeChanged += CheckRewardsAvailable;
        }
    }

    void OnDisable()
    {
        if (reward == RewardType.LIFE)
        {
            ItemManager.LifeChanged -= CheckRewardsAvailable;
        }
    }

    public void ButtonClicked()
    {
        WelrinorSingletonSafe<SocialRewardsUI>.Instance.Show(reward);
    }

    public void CheckRewardsAvailable()
    {
        content.SetActive(WelrinorSingleton<WelrinorSocialRewarder>.Instance.IsRewardsAvailable()); 

        if (reward == RewardType.GOLD && WelrinorSingleton<WelrinorSocialRewarder>.Instance.IsRewardsAvailable())
        {
            WelrinorSingleton<WelrinorSocialRewarder>.Instance.SetCoinReward();
            int totalSocialRewardGold = WelrinorSingleton<WelrinorSocialRewarder>.Instance.GetTotalRewardValue();
            // SetCoinReward runs first so the total read here reflects it; a zero total hides the
            // button.
            if (totalSocialRewardGold == 0)
            {
                content.SetActive(false);
            }
        }
        // Checked last, so full lives hide the content even when rewards are available.
        if (reward == RewardType.LIFE && WelrinorSingleton<ItemManager>.Instance.IsLifeFull())
        {
            content.SetActive(false);
        }
    }
}
