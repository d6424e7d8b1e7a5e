/*
 * Interstitials at fixed places of the game (AdLocation). ShowAd shows one after the given delay
 * when AdvManager allows ads for this player (not a paying or premium player), the player has
 * reached the level ads start at, and the remote config's least gap since the last interstitial
 * has passed. It returns whether an ad was asked for.
 */

namespace Welrinor {
	public class AdvLocationManager : WelrinorSingleton<AdvLocationManager> {
		public bool ShowAd(AdLocation location, float delay) {
			AdvManager adv = WelrinorSingleton<AdvManager>.Instance;
			if (!adv.CanShowAds() || adv.IsPremiumUser()) {
				return false;
			}
			if (WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked < UnlockManager.MIN_LEVEL_FOR_AD) {
				return false;
			}
			if (adv.GetLastAdShownDeltaSec() <= WelrinorSingleton<ConfigDownloader>.Instance.config.setting.MinGap) {
				return false;
			}
			WelrinorLog.Info("AdvLocationManager: interstitial at " + location);
			adv.ShowInterstitial(delay);
			return true;
		}
	}
}
