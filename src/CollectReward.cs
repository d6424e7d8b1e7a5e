/*
 * A button that shows one pending social reward, gold or lives, and grants it when clicked. Show
 * stores the reward, sets the icon and quantity, and reveals the button. OnClick credits the
 * reward, clears it and closes the button with a tween. Both notify SocialRewardsUI so the reward
 * status can refresh.
 */
using UnityEngine;
using Welrinor;
using UnityEngine.UI;

public class CollectReward : WelrinorButtonInteractable
{

    public Image icon;
    public WelrinorText quantity;

    WelrinorSocialRewarder.Reward reward;

    public bool IsRewardPending
    {
        get
        {
            return (reward != null);
        }
    }

    public void Show()
    {
        // If there is a pending notification show it.
        if (IsRewardPending)
            Show(reward);
    }

    public void Show(WelrinorSocialRewarder.Reward reward)
    {
        this.reward = reward;
        // Only GOLD and LIFE set an icon; any other type keeps the previous sprite.
        if (reward.type == RewardType.GOLD)
            icon.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.inAppItems.goldIcon;
        else if (reward.type == RewardType.LIFE)
            icon.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.questBoostIcon.life;

        quantity.Set(reward.quantity.ToString());

        gameObject.SetActive(true);

        SocialRewardsUI.RewardStatusChanged();
    }

    protected override void OnClick()
    {
        base.OnClick();
        if (reward != null)
        {
            if (reward.type == RewardType.LIFE)
                WelrinorSingleton<ItemManager>.Instance.AddLife(reward.quantity);
            else if (reward.type == RewardType.GOLD)
                WelrinorSingleton<GiftManager>.Instance.AddGems(reward.quantity, ReasonLabel.SocialReward);
        }
        // Cleared on every click, so IsRewardPending is already false when the status notification
        // fires.
        reward = null;
        gameObject.GetComponent<TweenMe>().CloseDisable();

        SocialRewardsUI.RewardStatusChanged();
    }

    #region Private Methods

    void OnDestroy()
    {
        LeanTween.cancel(gameObject);
    }

    #endregion
}
