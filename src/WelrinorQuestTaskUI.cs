/*
 * Fills one quest row: an icon and a localized mission line chosen by the task type, with the
 * target count inserted as coloured markup, plus a progress bar and a "counter/endCounter" label.
 * When the task is completed, the label shows the completed text and the bar is full.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;


    public class WelrinorQuestTaskUI : MonoBehaviour {
		public Image icon;
		public WelrinorText mission;
		public WelrinorText progress;
		[SerializeField] Image fill;


		public void Initialize(WelrinorQuestTask task) {

			SetTaskData (task);
			// The 0.04 floor keeps a sliver visible: 0/200 shows 0.04, and 150/300 shows 0.5.
			fill.fillAmount = Mathf.Clamp ((float) task.counter / (float) task.endCounter, 0.04f, 1);
			if (task.IsCompleted ()) {
				progress.Set (TextStrings.Get(Google2u.Localization.rowIds.ID_COMPLETED));
				fill.fillAmount = 1;
			} else {
				progress.Set (task.counter + "/" + task.endCounter);
			}
			gameObject.SetActive (true);
		}

        void SetTaskData (WelrinorQuestTask task) {
            // Replaces "$" with the target count after ValidateRTL has processed the markup, so
            // the number goes into the mission text coloured and resized.
            string size = string.Format(WelrinorExtensions.ValidateRTL("<size=50><color=#E52C2CFF>$</color></size>").Replace("$", task.endCounter.ToString()));
            if (task.type == WelrinorQuestType.BUBBLE)
            {
				// The identifiers "1", "2" and "3" select bubble sprites 0, 1 and 2. Any other
				// identifier leaves the icon and the mission text unchanged.
				switch (task.identifier) {
					case "1": 
						icon.sprite = WelrinorSingletonSafe<BubbleHolder>.Instance.BubbleSprites [0];
                        mission.Set(TextStrings.GetFmt(Google2u.Localization.rowIds.ID_QUEST_POP_YELLOW_BUBBLE, size));
						break;
					case "2" : 
						icon.sprite = WelrinorSingletonSafe<BubbleHolder>.Instance.BubbleSprites [1];
                        mission.Set(TextStrings.GetFmt(Google2u.Localization.rowIds.ID_QUEST_POP_PINK_BUBBLE, size));
						break;
					case "3" : 
						icon.sprite = WelrinorSingletonSafe<BubbleHolder>.Instance.BubbleSprites [2];
                        mission.Set(TextStrings.GetFmt(Google2u.Localization.rowIds.ID_QUEST_POP_GREEN_BUBBLE, size));
						break;
				}
			} else if (task.type == WelrinorQuestType.BABY_BIRD) {
                // The identifier holds the enum name and is parsed back into the enum to get the
                // icon and the display name.
                RescueBirdTheme theme = task.identifier.ToEnum<RescueBirdTheme>();
                icon.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.GetBabyBirdIcon (theme);
                mission.Set(TextStrings.Get (Google2u.Localization.rowIds.ID_RESCUE) + " " + size + " " + theme.GetName());
			} else if (task.type == WelrinorQuestType.BOOST) {
                BoostType boost = task.identifier.ToEnum<BoostType>();
				icon.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.GetBoostIconSprite (boost);
                mission.Set(string.Format("{0} {1} {2} {3}", TextStrings.Get(Google2u.Localization.rowIds.ID_USE), size, boost.GetName(), TextStrings.Get(Google2u.Localization.rowIds.ID_BOOST)));
			} else if (task.type == WelrinorQuestType.DRAGON) {
                EnemyTheme theme = task.identifier.ToEnum<EnemyTheme>();
				icon.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.GetDragonIcon (theme);
                string name = WelrinorExtensions.ValidateRTL(theme.GetName()); 
                mission.Set(string.Format("{0} {1} {2} {3}", TextStrings.Get(Google2u.Localization.rowIds.ID_KILL), size, name, TextStrings.Get(Google2u.Localization.rowIds.ID_DRAGON)));
			} else if (task.type == WelrinorQuestType.STARS) {
				icon.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.others.questStar;
				mission.Set("Collect " + task.endCounter + " stars");
				mission.Set(string.Format("{0} {1} {2}", TextStrings.Get(Google2u.Localization.rowIds.ID_COLLECT), size, TextStrings.Get(Google2u.Localization.rowIds.ID_STARS)));
			}
		}
    }
