/*
 * Fills a help panel with a character or icon, a heading and two text lines each time the object
 * is enabled, based on what the current level unlocks. OnEnable asks UnlockManager for the level's
 * dragon theme, animal, baby-bird theme and boost, then uses the first match in that order. When
 * none matches, it shows a random fly-away bird. Set and OnEnable both fall back to an
 * ImageBlinker on the same object when none is assigned.
 */
using rowIds = Google2u.Localization.rowIds;
using Welrinor;
using UnityEngine;

public class BirdHelp : MonoBehaviour
{
	public ImageBlinker blinker;

	public WelrinorText t1;

	public WelrinorText t2;

	public WelrinorText heading;

	public void Set(ImageBlinker blink)
	{
		blinker = blink;
		if (blinker == null)
		{
			blinker = GetComponent<ImageBlinker>();
		}
	}

	private void OnEnable()
	{
		if (blinker == null)
		{
			blinker = GetComponent<ImageBlinker>();
		}
		// All four queries run before the choice, so a level unlocking both a dragon theme and a
		// boost only shows the dragon.
		EnemyTheme enemyTheme = WelrinorSingleton<UnlockManager>.Instance.ToUnlockDragonTheme(GlobalData.GetCurrentLevel(), true);
		Animals animals = WelrinorSingleton<UnlockManager>.Instance.ToUnlockAnimal(GlobalData.GetCurrentLevel(), true);
		RescueBirdTheme rescueBirdTheme = WelrinorSingleton<UnlockManager>.Instance.ToUnlockBabyBirdTheme(GlobalData.GetCurrentLevel(), true);
		BoostType boostType = WelrinorSingleton<UnlockManager>.Instance.ToUnlockBoost(GlobalData.GetCurrentLevel(), true);
		if (enemyTheme.IsSpecific())
		{
			WelrinorSingletonSafe<CharactersUI>.Instance.Show(enemyTheme);
			t1.Set(TextStrings.Get(rowIds.ID_HOW_TO_PLAY_DRAGON_1));
			t2.Set(TextStrings.Get(rowIds.ID_HOW_TO_PLAY_DRAGON_2));
			heading.Set(enemyTheme.GetName());
		}
		else if (animals.IsWalkAnimal())
		{
			WelrinorSingletonSafe<CharactersUI>.Instance.Show(animals);
			t1.Set(TextStrings.Get(rowIds.ID_HOW_TO_PLAY_ANIMAL_1));
			t2.Set(TextStrings.Get(rowIds.ID_HOW_TO_PLAY_ANIMAL_2));
			heading.Set(animals.GetName());
		}
		else if (animals.IsFlyBird())
		{
			WelrinorSingletonSafe<CharactersUI>.Instance.Show(animals);
			t1.Set(TextStrings.Get(rowIds.ID_HOW_TO_PLAY_ANIMAL_BIRD_1));
			t2.Set(TextStrings.Get(rowIds.ID_HOW_TO_PLAY_ANIMAL_BIRD_2));
			heading.Set(animals.GetName());
		}
		else if (rescueBirdTheme.IsFlyBird())
		{
			WelrinorSingletonSafe<CharactersUI>.Instance.Show(rescueBirdTheme);
			t1.Set(TextStrings.Get(rowIds.ID_HOW_TO_PLAY_BABY_BIRDS_FLY_1));
			t2.Set(TextStrings.Get(rowIds.ID_HOW_TO_PLAY_BABY_BIRDS_FLY_2));
			heading.Set(rescueBirdTheme.GetName());
		}
		else if (boostType.IsSpecific())
		{
			// This is the only branch that shows nothing through CharactersUI: the blinker gets a
			// one-sprite array holding the boost icon, and t2 is emptied so text from an earlier
			// enable doesn't remain.
			blinker.images = new Sprite[1]
			{
				WelrinorSingletonSafe<SpriteLoader>.Instance.GetBoostIconSprite(boostType)
			};
			t1.Set(boostType.GetDescription());
			t2.Set(string.Empty);
			heading.Set(boostType.GetName());
		}
		else
		{
			RescueBirdTheme randomBirdTheme = WelrinorRandom.pickRandom<RescueBirdTheme>(RescueBirdTheme.FlyAway_Bird_Pink, RescueBirdTheme.FlyAway_Bird_Green, RescueBirdTheme.FlyAway_Bird_Purple);
			WelrinorSingletonSafe<CharactersUI>.Instance.Show(randomBirdTheme);
			t1.Set(TextStrings.Get(rowIds.ID_HOW_TO_PLAY_HELP_1));
			t2.Set(TextStrings.Get(rowIds.ID_HOW_TO_PLAY_HELP_2));
			heading.Set(randomBirdTheme.GetName());
		}
	}
}
