/*
 * Keeps today's quest in ObscuredPrefs as JSON. Initialize loads it, builds a new one if it is
 * missing or outside its window, then Validate keeps the task count between one and three and
 * saves. The ActiveQuest getter runs Initialize the first time it is read. Gameplay hooks add
 * progress by type and identifier strings that the task builders also produce.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Welrinor;

public class WelrinorQuestManager : WelrinorSingleton<WelrinorQuestManager> {
	static bool IS_TEST = false;

	#region PlayerPrefs Keys
	const string PP_KEY_ACTIVE_QUEST = "WelrinorQuestManager.PP_KEY_ACTIVE_QUEST";
	#endregion

	private WelrinorQuest activeQuest;
	public WelrinorQuest ActiveQuest {
		get {
			if (activeQuest == null) {
				Initialize ();
			}
			return activeQuest;
		} 
	}


	/// <summary>
	/// Also runs on every RefreshPause, so a quest whose window has ended is replaced with a new
	/// one there.
	/// </summary>
	public void Initialize () {
		activeQuest = Welrinor.WelrinorJsonConvert.DeserializeObscuredPrefs<WelrinorQuest> (PP_KEY_ACTIVE_QUEST);
		if (activeQuest == null || !activeQuest.IsActive()) {
			IntitializeNewQuest ();
		} 
		Validate ();
	}

	void IntitializeNewQuest () {
		activeQuest = new WelrinorQuest ();

		if (IS_TEST) {
			CreateTestQuest ();
		} else {
			// The loop checks the target only at the start of each trial, and one trial can add up
			// to four tasks, so a quest can exceed taskSize. Validate later cuts it to three and
			// adds a bubble task if none was added.
			int taskSize = WelrinorRandom.pickRandom (2, 3)	;
			for (int trial = 0; trial < 20; trial++) {
				if (activeQuest.tasks.Count >= taskSize) {
					break;
				}
				if (WelrinorRandom.getRandomWeightageBool (50)) {
					// A builder returns null for a locked category, and AddToQuest drops nulls and
					// type/identifier duplicates, so a trial may add nothing.
					AddToQuest (newBubbleTask ());
				}
				if (WelrinorRandom.getRandomWeightageBool (20)) {
					AddToQuest (newStarsTask ());
				}
				if (WelrinorRandom.getRandomWeightageBool (20)) {
					AddToQuest (newDragonTask ());
				}
				if (WelrinorRandom.getRandomWeightageBool (20)) {
					AddToQuest (newBoostTask ());
			    }
			}
		}

		activeQuest.reward = WelrinorSingleton<GiftManager>.Instance.GetRandomGift (false);
		// Replaces the quantity chosen by GetRandomGift: gems come from the first-gift table if no
		// quest gift has been given yet, lives are 3 and every other type is 1.
		activeQuest.reward.quantity = GetMyQuantity (activeQuest.reward.type);
		activeQuest.reward.reason = ReasonLabel.QuestGift;
		Save ();
	}

	int GetMyQuantity(GiftManager.GiftType myGiftType) {
		switch (myGiftType) {
			case GiftManager.GiftType.GEMS:
				return WelrinorRandom.pickRandom(GiftUI.IsFirstGift (ReasonLabel.QuestGift) ? AppConfig.FirstGoldGift.GoldGiftQuest : AppConfig.GoldGiftQuest);
			case GiftManager.GiftType.LIFE:
				return 3;
			default:
				return 1;
		}
	}

	void Validate () {
		if (activeQuest.tasks.Count == 0) {
			AddToQuest (newBubbleTask ());
		}

		if (activeQuest.tasks.Count > 3) {
			// Keeps the first three tasks in insertion order.
			activeQuest.tasks = activeQuest.tasks.GetRange (0, 3);
		}
		Save ();
	}

	void AddToQuest (WelrinorQuestTask task) {
		if(task == null) return;
		if(activeQuest.tasks == null) return;
		if (activeQuest.tasks.Any (prod => prod.type == task.type && prod.identifier == task.identifier)) {
			return;
		}
		activeQuest.tasks.Add (task);

	}



	protected override void RefreshPause ()
	{
		base.RefreshPause ();
		Initialize ();
	}

	protected override void Save ()
	{
		base.Save ();
		// Writes under the key that Initialize reads back.
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString (PP_KEY_ACTIVE_QUEST, Welrinor.WelrinorJsonConvert.Serialize (activeQuest));
	}

	WelrinorQuestTask newBubbleTask() {
		return new WelrinorQuestTask() {
			type = WelrinorQuestType.BUBBLE,
			identifier = WelrinorRandom.pickRandom (1, 2, 3).ToString(),
			endCounter = WelrinorRandom.pickRandom(200, 300, 300, 500)
		};
	}

	WelrinorQuestTask newDragonTask() {
		WelrinorQuestTask task = new WelrinorQuestTask();
		task.type = WelrinorQuestType.DRAGON;
		List<EnemyTheme> dragonTypes = new List<EnemyTheme>();
		// Boss is the only candidate, so no dragon task is built until Boss is unlocked; the
		// identifier is the enum name that KilledDragon passes.
		if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(EnemyTheme.Boss)) {
			dragonTypes.Add (EnemyTheme.Boss); 
		}
		if (dragonTypes.Count == 0) {
			return null;
		}
		task.identifier = WelrinorRandom.pickRandom<EnemyTheme>(dragonTypes).ToString();
		task.endCounter = WelrinorRandom.pickRandom(1, 2, 2, 4, 5);
		return task;
	}

    WelrinorQuestTask newBoostTask()
    {
        WelrinorQuestTask task = new WelrinorQuestTask();
        task.type = WelrinorQuestType.BOOST;

		List<BoostType> boostTypes = new List<BoostType> ();
		if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Arrow)) {
			boostTypes.Add(BoostType.Arrow);
		}
		if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Bomb)) {
			boostTypes.Add(BoostType.Bomb);
		}
		if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Magic)) {
			boostTypes.Add(BoostType.Magic);
		}
		if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Fireball)) {
			boostTypes.Add(BoostType.Fireball);
		}
		if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Snake)) {
			boostTypes.Add(BoostType.Snake);
		}

		// Not unlocked, so no boost task
		if (boostTypes.Count == 0) {
			return null;
		}

		task.identifier = WelrinorRandom.pickRandom<BoostType>(boostTypes).ToString();
		task.endCounter = WelrinorRandom.pickRandom(1, 1, 2, 2, 3);
		return task;
    }

	WelrinorQuestTask newStarsTask() {
		// They finished all levels (winning the last one unlocks MAX_LEVELS + 1)
		if (LevelPlayerPrefs.GetMaxUnlockedLevel () > WelrinorSingleton<ScoreManager>.Instance.MAX_LEVELS) {
			return null;
		}
		return new WelrinorQuestTask() {
			type = WelrinorQuestType.STARS,
			identifier = WelrinorQuestType.STARS.ToString(),
			endCounter = WelrinorRandom.pickRandom(15, 25, 40)

		};

	}


	void CreateTestQuest () {
		var task = new WelrinorQuestTask () {
			type = WelrinorQuestType.BUBBLE,
			identifier = WelrinorRandom.pickRandom(1, 2, 3).ToString(),
			endCounter = 25
		};
		AddToQuest (task);
	}

	/// <summary>
	/// These hooks change the quest in memory only and do not call Save themselves.
	/// </summary>
	public void BallBursed(int id) {
		activeQuest.UpdateTask (WelrinorQuestType.BUBBLE, id.ToString ());
	}

	public void KilledDragon(EnemyTheme dragon) {
		activeQuest.UpdateTask (WelrinorQuestType.DRAGON, dragon.ToString());
	}

	public void LevelWon (int stars) {
		// Each win counts 1 to 3 stars: a 0-star result adds 1 and a 5 adds 3.
		stars = Mathf.Clamp (stars, 1, 3);
		activeQuest.UpdateTask (WelrinorQuestType.STARS, WelrinorQuestType.STARS.ToString(), stars);
	}

    public void BoostUsed (BoostType boost)
    {
		activeQuest.UpdateTask(WelrinorQuestType.BOOST, boost.ToString());
    }
}
