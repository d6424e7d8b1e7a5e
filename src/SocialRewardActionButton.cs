/*
 * Offers one social reward action, such as a Facebook login or a rewarded video, with a gold or
 * life reward set up by InitGems or InitLife. Check disables and greys out the button unless the
 * rewarder reports the action available, the quantity is positive and no reward is pending. It
 * reruns whenever reward status changes or, for the video action, when a rewarded video loads.
 * While offline, clicks show a dialog instead.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

public class SocialRewardActionButton : WelrinorButtonInteractable 
{
    [SerializeField]
    private Material grayscale;
    [SerializeField]
    private GameObject parentButton;
    [SerializeField]
    private GameObject rewardButton;
    [SerializeField]
    private GameObject rewardImage;
	public WelrinorText rewardQuantity;
	public Image rewardImg;
	public RewardAction action;
	WelrinorSocialRewarder.Reward reward;

	void Awake()
	{
		base.Awake();
        SocialRewardsUI.RewardStatusChanged -= Check;
        SocialRewardsUI.RewardStatusChanged += Check;
        // Only the video action listens for video loads. Removing each handler before adding it
        // keeps one subscription per handler.
        if (action == RewardAction.WATCH_VIDEO)
        {
            GoogleMobileAd.OnRewardedVideoLoaded -= Check;
            GoogleMobileAd.OnRewardedVideoLoaded += Check;
        }
	}

	void OnDestroy()
	{
        SocialRewardsUI.RewardStatusChanged -= Check;
        if (action == RewardAction.WATCH_VIDEO)
        {
            GoogleMobileAd.OnRewardedVideoLoaded -= Check;
        }
	}

	public void InitGems()
	{
		reward = new WelrinorSocialRewarder.Reward(RewardType.GOLD,WelrinorSingleton<WelrinorSocialRewarder>.Instance.GetCoinReward(action));
		rewardImg.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.inAppItems.goldIcon;
		Check();
	}
	public void InitLife()
	{
		reward = new WelrinorSocialRewarder.Reward(RewardType.LIFE,MyLifeRewards());
		rewardImg.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.itemSprites.life;
		Check();
	}

	private void Check()
	{
		// The static events can fire after this object is destroyed or before an Init call sets
		// reward, so both cases return early.
		if (this == null || reward == null || !WelrinorSingleton<WelrinorSocialRewarder>.HasInstance)
			return;
        if (WelrinorSingleton<WelrinorSocialRewarder>.Instance.IsAvailable(action) && reward.quantity > 0
            && !WelrinorSingletonSafe<SocialRewardsUI>.Instance.IsRewardPending)
        {
            parentButton.GetComponent<Button>().enabled = true;
            rewardButton.GetComponent<Image>().material = null;
            rewardImage.GetComponent<Image>().material = null;
        }
        else
        {
            parentButton.GetComponent<Button>().enabled = false;
            rewardButton.GetComponent<Image>().material = grayscale;
            rewardImage.GetComponent<Image>().material = grayscale;
        }
        rewardQuantity.Set(WelrinorStringLib.getNumberString(reward.quantity, false));
		rewardQuantity.gameObject.SetActive(true);
	}

    protected override void OnClick()
    {
        base.OnClick();
        if(WelrinorSingleton<WelrinorReachability>.Instance.IsOffline)
        {
            WelrinorDialog.Instance.Show(TextStrings.Get(Google2u.Localization.rowIds.ID_NO_INTERNET),  
                "Beach Pop");
        }
        else
        {
            WelrinorSingleton<WelrinorSocialRewarder>.Instance.Act(action, reward);
            // Non-video actions are rechecked at once; the video action relies on the event
            // handlers.
            if (action != RewardAction.WATCH_VIDEO)
            {
                Check();
            }
        }
    }
	int MyLifeRewards()
	{
		// Life amounts per action: a Facebook login gives 6, an invite or post gives 2, and any
		// other action gives 0, which leaves its button greyed out.
		switch(action)
		{
		case RewardAction.FB_LOGIN:
			return 6;
		case RewardAction.FB_INVITE:
		case RewardAction.FB_POST:
		case RewardAction.TWITTER_POST:
			return 2;
		default:
			return 0;
		}
	}
}
