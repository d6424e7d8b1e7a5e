/*
 * Chooses and spawns the player character for the current level and, on dragon levels, the enemy
 * dragon, and creates baby bird copies on request. Awake fills any empty inspector array from this
 * object's children and then runs PickCharacter and PickDragon. Each of those resolves a theme in
 * order: the level's unlock, then the BubbleThemeManager preference, then a hard default. It
 * spawns the matching spawner, frees the rest and registers the result with GameplayAnimReporter.
 * Start hides the baby bird template and the face items, so they serve only as sources for copies.
 */
using UnityEngine;
using System.Collections.Generic;
using Welrinor;

public class LevelCharacterManager : WelrinorSingletonScene<LevelCharacterManager>
{
    /// <summary>
    /// Spawners are matched by their `me` theme. When left empty in the inspector, Awake collects
    /// every one among the children, inactive ones included.
    /// </summary>
    public CharacterItemSpawner[] characters;
    public DragonItemSpawner[] dragons;
    /// <summary>
    /// Face templates are looked up by theme when a baby bird is spawned. Start hides them, so only
    /// the cloned copies are ever visible.
    /// </summary>
    public BabyBirdItem[] babyBirdFaces;
    public BabyBirdController babyBirdPrefab;

    /// <summary>
    /// Can be called from anywhere. When the scene has no manager instance, no bird is created and
    /// nothing is reported.
    /// </summary>
    public static void SpawnBabyBirdAt(Vector3 pos, RescueBirdTheme theme)
    {
        if (WelrinorSingletonScene<LevelCharacterManager>.HasInstance)
        {
            Instance.SpawnBabyBirdAtInternal(pos, theme);
        }
    }

    /// <summary>
    /// selectedDragon stays null on non-dragon levels, and PickDragon clears it before choosing
    /// again.
    /// </summary>
    public DragonItem selectedDragon;
    public CharacterItem selectedCharacter;
    public BabyBirdItem selectedBabyBird;

    void Awake()
    {
        base.Awake();
        // The `true` argument makes each search include inactive children, so spawners disabled in
        // the scene are still found.
        if (characters == null || characters.Length == 0)
            characters = GetComponentsInChildren<CharacterItemSpawner>(true);
        if (dragons == null || dragons.Length == 0)
            dragons = GetComponentsInChildren<DragonItemSpawner>(true);
        if (babyBirdFaces == null || babyBirdFaces.Length == 0)
            babyBirdFaces = GetComponentsInChildren<BabyBirdItem>(true);
        if (babyBirdPrefab == null)
            babyBirdPrefab = GetComponentInChildren<BabyBirdController>(true);

        // Choosing here rather than in Start sets selectedCharacter and selectedDragon before
        // Start runs on any component in the scene.
        PickCharacter();
        PickDragon();
    }

    /// <summary>
    /// Waypoints taken from whichever dragon spawner PickDragon spawned, including the random
    /// fallback.
    /// </summary>
    public Transform[] dragonPath;

    void Start()
    {
        // The template is turned off. Copies made by SpawnBabyBirdAtInternal are switched on
        // explicitly after they are placed.
        babyBirdPrefab.gameObject.SetActive(false);

        foreach(BabyBirdItem bbi in babyBirdFaces)
        {
            bbi.gameObject.SetActive(false);
        }
    }

    void SpawnBabyBirdAtInternal(Vector3 pos)
    {
        // instantiate a baby bird
        BabyBirdController bab = Instantiate(babyBirdPrefab);
        // Parenting with worldPositionStays false and then assigning the world position means the
        // given pos is where the bird ends up.
        bab.transform.SetParent(this.transform, false);
        bab.transform.position = pos;
        bab.gameObject.SetActive(true);
    }

    /// <summary>
    /// Gathers the faces whose theme reports IsDragonBird and returns one of them at random.
    /// </summary>
    BabyBirdItem PickDragonBird()
    {
        List<BabyBirdItem> validOnes = new List<BabyBirdItem>();
        foreach(BabyBirdItem bbi in babyBirdFaces)
        {
            if(bbi.me.IsDragonBird()) 
            {
                validOnes.Add(bbi);
            }
        }
        return WelrinorRandom.pickRandom<BabyBirdItem>(validOnes);
    }

    /// <summary>
    /// Uses the first face whose theme equals birdTheme. If none matches, it logs an error and
    /// picks any face at random, so a bird is still created while babyBirdFaces has entries.
    /// </summary>
    void SpawnBabyBirdAtInternal(Vector3 pos, RescueBirdTheme birdTheme)
    {
        BabyBirdItem specific = null;
        foreach (BabyBirdItem bbi in babyBirdFaces)
        {
            if(bbi.me == birdTheme)
            {
                specific = bbi;
                break;
            }
        }
        if (specific == null)
        {
            WelrinorLog.Error("No bird found: " + birdTheme);
            specific = WelrinorRandom.pickRandom(babyBirdFaces);
        }
        // instantiate a baby bird
        BabyBirdController bab = Instantiate(babyBirdPrefab);
        // The face is cloned, so each bird gets its own item rather than the shared hidden
        // template. The theme is passed on as its integer value.
        BabyBirdItem copyOfItem = Instantiate(specific);
        bab.InitializeForLevel(copyOfItem.GetComponent<BabyBirdItem>(), (int) birdTheme);
        bab.transform.SetParent(this.transform, false);
        bab.transform.position = pos;
        bab.gameObject.SetActive(true);
    }

    CharacterTheme GetRandomUnlockedCharacter()
    {
        // Unlocked
        CharacterTheme newChar = UnlockManager.Instance.GetRandomUnlockedCharacter();
        return newChar;

    }
     
    /// <summary>
    /// Minion_First is always a candidate, and Third and Second are added only when unlocked. With
    /// both locked, the result is always Minion_First.
    /// </summary>
    EnemyTheme GetRandomUnlockedMinionDragon()
    {
        List<EnemyTheme> allMinions = new List<EnemyTheme>();
        allMinions.Add(EnemyTheme.Minion_First);

        if (UnlockManager.Instance.IsUnlocked(EnemyTheme.Minion_Third))
        {
            allMinions.Add(EnemyTheme.Minion_Third);
        }

        if (UnlockManager.Instance.IsUnlocked(EnemyTheme.Minion_Second))
        {
            allMinions.Add(EnemyTheme.Minion_Second);
        }

        return WelrinorRandom.pickRandom(allMinions);
        
    }

    /// <summary>
    /// Priority: a character unlocked by this level wins. Otherwise the BubbleThemeManager choice
    /// applies, where Random means any unlocked character. If the result is still not specific,
    /// PlrCharacter_4 is used.
    /// </summary>
    void PickCharacter()
    {
        selectedCharacter = null;

        // Character #1:  Unlocked one!
        CharacterTheme unlockedChar = UnlockManager.Instance.ToUnlockCharacterTheme(GlobalData.GetCurrentLevel(), false);
        if (!unlockedChar.IsSpecific())
        {   
            // You not unlocking character
            if (BubbleThemeManager.Instance.charTheme == CharacterTheme.Random)
            {
                // Get random character
                unlockedChar = GetRandomUnlockedCharacter();
            }
            else
            {
                // Wants specific character
                unlockedChar = BubbleThemeManager.Instance.charTheme;
            }

            // Just to fix
            if (!unlockedChar.IsSpecific())
            {
                unlockedChar = CharacterTheme.PlrCharacter_4;
            }
        }

        // Every non-null spawner whose theme matches is spawned and every other one is freed. If
        // several match, the last one spawned becomes selectedCharacter.
        foreach (CharacterItemSpawner chItem in characters)
        {
            if (chItem != null && chItem.me == unlockedChar)
            {
                selectedCharacter = chItem.Spawn();
            }
            else if (chItem != null)
            {
                chItem.Free();
            }
        }

        // Falls back to any CharacterItem already under this object, inactive ones included, and
        // logs an error so the case stays visible.
        if (selectedCharacter == null)
        {
            // We assume that developer has not put any character in Game for Testing
            selectedCharacter = GetComponentInChildren<CharacterItem>(true);
            WelrinorLog.Error(this.gameObject.name + " : No character is selected ");
        }

        WelrinorSingletonScene<GameplayAnimReporter>.Instance.Add(selectedCharacter);
    }

    /// <summary>
    /// Public so it can be re-run. The previous dragon is removed from GameplayAnimReporter first,
    /// so the reporter does not keep tracking it.
    /// </summary>
    public void PickDragon()
    {
        if (selectedDragon != null)
        {
            // remove from monitored list
            GameplayAnimReporter.Instance.Remove(selectedDragon);
            selectedDragon = null;
        }
        // On non-dragon levels it returns after clearing. That leaves selectedDragon null, nothing
        // registered and the dragon spawners untouched.
        if (!GlobalData.IsDragonLevel())
            return;
        EnemyTheme dragonTheme = UnlockManager.Instance.ToUnlockDragonTheme(GlobalData.GetCurrentLevel(), false);
        // These override the unlock theme. Double-boss levels use the Witch on the second witch
        // attack and a random minion otherwise, and mini-boss levels always get a random minion.
        if (GlobalData.IsDragonDoubleBossLevel())
        {
            dragonTheme = LevelSelectController.IsSecondWitchAttack ? EnemyTheme.Witch : GetRandomUnlockedMinionDragon();
        }
        else if (GlobalData.IsDragonMiniBossLevel())
        {
            dragonTheme = GetRandomUnlockedMinionDragon();
        }
        

        // Same fallback chain as for characters: a random unlocked minion or the chosen theme,
        // with Minion_First as the hard default.
        if (!dragonTheme.IsSpecific())
        {
            // You not unlocking dragon
            if (BubbleThemeManager.Instance.dragTheme == EnemyTheme.Random)
            {
                // Get random dragon
                dragonTheme = GetRandomUnlockedMinionDragon();
            }
            else
            {
                // Wants specific dragon
                dragonTheme = BubbleThemeManager.Instance.dragTheme;
            }

            // Just to fix
            if (!dragonTheme.IsSpecific())
            {
                dragonTheme = EnemyTheme.Minion_First;
            }
        }

        foreach (DragonItemSpawner dragonItem in dragons)
        {
            if (dragonItem != null && dragonItem.me == dragonTheme)
            {
                selectedDragon = dragonItem.Spawn();
                dragonPath = dragonItem.dragonPath;
            }
            else if (dragonItem != null)
            {
                dragonItem.Free();
            }
        }
        // When no spawner matched the theme, a random spawner is spawned and its path used
        // instead, and an error is logged.
        if (selectedDragon == null)
        {
            DragonItemSpawner fallbackDragon = WelrinorRandom.pickRandom(dragons);
            selectedDragon = fallbackDragon.Spawn();
            dragonPath = fallbackDragon.dragonPath;
            WelrinorLog.Error(this.gameObject.name + " : No dragon is unlocked ");
        }

        WelrinorSingletonScene<GameplayAnimReporter>.Instance.Add(selectedDragon);
    }
}
