/*
 * Shows the active quest popup. OnEnable hides every row and fills one row per task, up to the
 * rows that exist. CheckQuest then sets the claim button, prompt, popup height and reward display,
 * and chooses the footer prefix. Each update redraws the footer as that prefix plus the remaining
 * time.
 */
using UnityEngine;
using Welrinor;
using UnityEngine.UI;

    public class WelrinorQuestUI : WelrinorUpdater {
		[SerializeField] RectTransform popupPosition;
		[SerializeField] WelrinorText collectedWinText;

		public WelrinorQuestTaskUI[] taskList;
		public Image rewardIcon;
		public WelrinorText collectWinText;
		public WelrinorText rewardQuantity;
		public Button rewardButton;
		public WelrinorText footerText;
		public Transform rewardSpawnPoint;

		private string preFixFooter = string.Empty;

		/// <summary>
		/// Goes through ActiveQuest, which loads or creates the quest the first time it is read.
		/// </summary>
		WelrinorQuest quest {
			get {
				return WelrinorSingleton<WelrinorQuestManager>.Instance.ActiveQuest;
			}
		}

		/// <summary>
		/// Only logs. Tasks beyond the configured rows are not shown in OnEnable.
		/// </summary>
		void EnsureTaskItems(int size) {
			if (taskList.Length < size) {
				WelrinorLog.Error("Quest have more than planned [" + taskList.Length + "] items :" + size);
			}
		}

		void DeActiveAll() {
			foreach (var item in taskList) {
				item.gameObject.SetActive (false);
			}
		}
		void OnEnable() {
			base.OnEnable ();
			DeActiveAll ();
			if (quest != null) {
				int index = 0;
				EnsureTaskItems (quest.tasks.Count);
				foreach (var task in quest.tasks) {
					if (index >= taskList.Length) break;
					taskList [index++].Initialize (task);
				}
				CheckQuest ();
			}
		}

		void CheckQuest()
        {
            Google2u.Localization.rowIds promptKey = Google2u.Localization.rowIds.ID_WIN;
			preFixFooter = TextStrings.Get(Google2u.Localization.rowIds.ID_NEXT_IN);
			// Awarded: button disabled, ID_AWARDED shown, "next in" prefix. Completed but not
			// claimed: button enabled, ID_COLLECT, "next in". Otherwise: button disabled,
			// ID_COLLECT, "ending in".
			if (quest.IsAwarded) {
				rewardButton.interactable = false;
				promptKey = Google2u.Localization.rowIds.ID_AWARDED;
			} else if (quest.IsCompleted ()) {
				rewardButton.interactable = true;
                promptKey = Google2u.Localization.rowIds.ID_COLLECT;
            } else {
				rewardButton.interactable = false;
                promptKey = Google2u.Localization.rowIds.ID_COLLECT;
				preFixFooter = TextStrings.Get(Google2u.Localization.rowIds.ID_ENDING_IN);
			}

			// One task puts the popup at y 430 and two at 530; any other count, including zero or
			// three, uses 660.
			if (quest.tasks.Count == 1) {
				popupPosition.anchoredPosition = new Vector2 (0f, 430f);
			} else if (quest.tasks.Count == 2) {
				popupPosition.anchoredPosition = new Vector2 (0f, 530f);
			} else {
				popupPosition.anchoredPosition = new Vector2 (0f, 660f);
			}
			preFixFooter += " ";
            collectWinText.Set(TextStrings.Get(promptKey));
            collectedWinText.Set(TextStrings.Get(promptKey));
			// Both prompts hold the same text; only the claimable state shows collectWinText, and
			// every other state shows collectedWinText.
			collectWinText.gameObject.SetActive (quest.IsCompleted () && !quest.IsAwarded);
			collectedWinText.gameObject.SetActive (!collectWinText.gameObject.activeSelf);
			rewardIcon.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.GetQuestGiftIcon (quest.reward.type);
			// Any quantity of 1 or less is shown as "1".
			rewardQuantity.Set (quest.reward.quantity > 1 ? quest.reward.quantity.ToString() : "1");
		}

		/// <summary>
		/// After IsAwarded is set, CheckQuest keeps the button disabled and switches the prompt to
		/// ID_AWARDED.
		/// </summary>
		public void ClaimReward () {
			rewardButton.interactable = false;
			quest.IsAwarded = true;
			WelrinorSingleton<GiftManager>.Instance.GiveGift (WelrinorSingleton<WelrinorQuestManager>.Instance.ActiveQuest.reward);
			CheckQuest ();
		}

		protected override void WelrinorUpdate ()
		{
			base.WelrinorUpdate ();
			if (quest == null) return;
            // The prefix already ends with the space added in CheckQuest, so the footer reads as
            // prefix, space, then the coloured time left.
            string size = string.Format(WelrinorExtensions.ValidateRTL("<size=50><color=#CE0F0FFF>$</color></size>").Replace("$", quest.GetTimeRemaining().ToWelrinorString()));
            footerText.Set(preFixFooter + size);
		}

    }
