/*
 * A singleton panel that shows a set of social-action buttons and a button for collecting a
 * reward. Awake hides the panel, its tweener and the collect button, then caches the child
 * buttons. Show prepares each social button for gold or life, activates the panel and shows the
 * collect button once the tweener's show animation completes. RewardUser passes a reward to the
 * collect button, and Close runs the tweener's close and hides that button again.
 */
using System;
using Welrinor;
using UnityEngine;

public class SocialRewardsUI : WelrinorSingletonSafe<SocialRewardsUI> {

    /// <summary>
    /// Starting with an empty lambda means invoking the action needs no null check, even when
    /// nothing has subscribed.
    /// </summary>
    public static Action RewardStatusChanged = () => { };

    public PlaneTweener myTweener;
    private CollectReward rewarderCollectBtn;
    private SocialRewardActionButton[] socialButtons;

    /// <summary>
    /// Reads straight through to the collect button cached in Awake, so this must not be read
    /// before Awake has run.
    /// </summary>
    public bool IsRewardPending {
        get {
            return rewarderCollectBtn.IsRewardPending;
        }
    }

    private void Awake() {
        base.Awake();
        this.gameObject.SetActive(false);
        this.myTweener.gameObject.SetActive(false);
        socialButtons = GetComponentsInChildren<SocialRewardActionButton>(true);
        rewarderCollectBtn = GetComponentInChildren<CollectReward>(true);
        rewarderCollectBtn.gameObject.SetActive(false);
    }

	public void Show(RewardType type) {
        foreach (SocialRewardActionButton socialButton in socialButtons) {
            if (socialButton != null) {
                // Only GOLD and LIFE prepare the buttons; any other RewardType leaves them as the
                // last call set them.
                switch (type) {
                    case RewardType.GOLD:
                        socialButton.InitGems();
                        break;
                    case RewardType.LIFE:
                        socialButton.InitLife();
                        break;
                }
            }
        }
        this.gameObject.SetActive (true);
        // Passing the collect button's Show as the completion callback makes it appear only after
        // the panel animation finishes.
        this.myTweener.Show (() => rewarderCollectBtn.Show());
	}
    public void RewardUser(WelrinorSocialRewarder.Reward reward) {
        // Unity's overloaded `==` reports a destroyed object as null, so a late call after
        // destruction does nothing.
        if(this == null)    return;
        if(reward == null)  return;
        rewarderCollectBtn.Show(reward);
    }
	public void Close() {
        if(this == null)    return;
		if(this.myTweener != null){
			this.myTweener.Close();
		}
        rewarderCollectBtn.gameObject.SetActive(false);
	}
}
