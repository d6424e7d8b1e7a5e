/*
 * Works out whether the downloaded config holds an unused, unexpired gift meant for this player.
 * On request it shows that gift in a dialog that credits gems and level unlocks when OK is
 * pressed. Check runs on Initialize, on every config update and when a resume is not a continued
 * session; it resets MyGiftAvailable and then raises Checked. Redeemed gift ids are kept as a JSON
 * list in obscured prefs. A close other than OK stores an hour-long silence time in InMemoryMap,
 * which AwardGiftIfAny compares against UnbiasedTime.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using rowIds = Google2u.Localization.rowIds;
using Welrinor;
using Welrinor.Dalmelix;
using Newtonsoft.Json;
using SA.Analytics.Google;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdminGiftChecker : WelrinorSingleton<AdminGiftChecker> {
	private const string PP_GIFT_ID_USED = "AdminGiftChecker.AdminGiftUsed";
	private const string PP_KEY = "AdminGiftChecker.GiftSilenced";
	/// <summary>
	/// Ids of redeemed gifts. IsValidGift rejects any id in here, and each addition is written back
	/// through SaveList.
	/// </summary>
	private List<string> giftUsed = new List<string>();

	public bool MyGiftAvailable;

	public void Initialize() {
		// Removing before adding keeps repeated Initialize calls from subscribing Check more than
		// once.
		ConfigDownloader.ConfigUpdated -= Check;
		ConfigDownloader.ConfigUpdated += Check;

		// On a first run the key is missing, so an empty list is saved first to give ReadList
		// something to parse.
		if (!ObscuredPrefs.HasKey(PP_GIFT_ID_USED)) {
			SaveList();
		}
		ReadList();
		Check();
	}

	protected override void RefreshPause() {
		base.RefreshPause();
        if (!LocalAnalytics.Instance.IsContinuedSession) {
			Check();
		}
	}

	public void Check() {
		MyGiftAvailable = false;
		var config = ConfigDownloader.Instance.config;

		// Stops at the first gift that is both addressed here and valid. MyGiftAvailable stays
		// false when toAward is null or nothing matches.
		if (config.toAward != null) {
			foreach (var gift in config.toAward) {
				WelrinorLog.Dbg("Downloaded gift: " + gift);
				if (IsItMine(gift) && IsValidGift(gift)) {
					WelrinorLog.Warn("I have a personal gift from admin");
					MyGiftAvailable = true;
					break;
				}
			}
		}
		Checked();
    }

	public bool AwardGiftIfAny() {
        // Two conditions must hold: the last Check found a gift, and no silence is active.
        // InMemoryMap falls back to DateTime.MinValue, so the time test passes when no silence was
        // ever stored.
        if (MyGiftAvailable && InMemoryMap.Instance.Get(PP_KEY, DateTime.MinValue) < UnbiasedTime.Instance.UtcNow()) {
			AwardGift();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Repeats Check's search, so the gift shown is the first match in the config as it is now.
	/// </summary>
	void AwardGift() {
        var config = ConfigDownloader.Instance.config;
        foreach (var gift in config.toAward) {
            if (IsItMine(gift) && IsValidGift(gift)) {
				AwardGift(gift);
				break;
			}
		}
	}

	void AwardGift(AdminGift gift) {
		if (!string.IsNullOrEmpty(gift.Message)) {
			// Nothing is credited when the dialog opens; the reward is given only in the Closed
			// handler, and only for the OK button.
			WelrinorSingletonSafe<WelrinorDialog>.Instance.Show(gift.Message, gift.Title, new string[]{ TextStrings.Get(rowIds.ID_OK) }, true, WelrinorSingletonSafe<SpriteLoader>.Instance.others.adminGift, TweenMe.ShowEffect.Scale0to1, WelrinorPivot.None, string.Empty, true).Closed += buttonText=> {
				if (buttonText == TextStrings.Get(rowIds.ID_OK)) {
					if (gift.AwardCoins != 0) {
						GiftManager.Instance.AddGems(gift.AwardCoins, ReasonLabel.AdminGift);
					}
					if (gift.UnlockTillLevel > 0) {
						ScoreManager.Instance.CheckLevelsAreUnlocked(gift.UnlockTillLevel);
					}
					// The id is recorded and saved before Check runs again, so IsValidGift now
					// rejects this gift and Check can move on to any further matching gift.
					giftUsed.Add(gift.Id);
					SaveList();
					MyGiftAvailable = false;
					Manager.Client.SendEventHit("AdminGift", "Redeemed", gift.Id, -1, false);
					Check();
				}
				// Silence the next gift OK button for 1 hr
				else {
					InMemoryMap.Instance.Set(PP_KEY, UnbiasedTime.Instance.UtcNow().AddHours(1));
				}
			};
		}
	}

	/// <summary>
	/// Raised at the end of every Check. The empty lambda lets Check invoke it without a null test.
	/// </summary>
	public static Action Checked = () => {};

	/// <summary>
	/// A gift matches if any one of its four ids is non-empty and equals this device's id,
	/// advertiser id, game service player id or Dalmelix user id. A gift whose four ids are all
	/// empty matches nobody.
	/// </summary>
	private bool IsItMine(AdminGift gift) {
		if(!string.IsNullOrEmpty(gift.DeviceId) && gift.DeviceId.Equals(WelrinorSingleton<WelrinorIdentifiers>.Instance.DeviceId)) {
            return true;
        }

        if (!string.IsNullOrEmpty(gift.AdvertiserId) && gift.AdvertiserId.Equals(WelrinorSingleton<WelrinorIdentifiers>.Instance.WelrinorAdvertiserId)) {
            return true;
        }

        if (!string.IsNullOrEmpty(gift.PlayerId) && UM_GameServiceManager.HasInstance && UM_GameServiceManager.Instance.Player != null && gift.PlayerId == UM_GameServiceManager.Instance.Player.PlayerId) {
            return true;
        }

        if (!string.IsNullOrEmpty(gift.DalmelixId) && Dalmelix.HasInstance && gift.DalmelixId == Dalmelix.Instance.UserId) {
            return true;
        }
        return false;
	}

    private bool IsValidGift(AdminGift gift) {
        if (giftUsed.Contains(gift.Id)) {
            WelrinorLog.Warn("Already used this gift: " + gift.Id);
            return false;
        }

        // Expiry is compared with the device clock rather than UnbiasedTime.
        if (gift.ExpiryUtc < System.DateTime.UtcNow) {
            WelrinorLog.Warn("Gift is expired: " + gift.Id);
            return false;
        }

        // Only a gift with a message can be shown, and the dialog is what credits it.
        return !string.IsNullOrEmpty(gift.Message);
    }

    private void SaveList() {
		ObscuredPrefs.SetString(PP_GIFT_ID_USED, JsonConvert.SerializeObject(giftUsed));
	}

	private void ReadList() {
		giftUsed = JsonConvert.DeserializeObject<List<string>>(ObscuredPrefs.GetString(PP_GIFT_ID_USED));
	}
}
