/*
 * Manages the level map's pooled level buttons and the achievement boxes shown beside them, and
 * resolves a level number to the MapWorld that contains it. Buttons are reused per theme: an
 * inactive button with the matching theme is reactivated before a new one is instantiated. Box
 * spawning waits in a coroutine until a button with the requested level ID exists. ResetAllValue
 * clears the LevelSelectController flags for a fresh level start.
 */
using Fabric.Answers;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class BranchPairSetup : MonoBehaviour
{

    /// <summary>
    /// Upper bound for level numbers. GetWorld clamps to it and GlobalData.IsValidLevel checks
    /// against it.
    /// </summary>
    public const int MAXLEVEL = 4000;
    public const int MAXLEVELADDED = 4000;


    public GameObject MapAchievementBoxPrefab;

	public MapWorld[] worlds;

    public static BranchPairSetup Instance;
    public List<SelectLevel> spawnedButtons = new List<SelectLevel>();
    /// <summary>
    /// One box per level. The key is added only after the coroutine finishes waiting and
    /// instantiating.
    /// </summary>
    private Dictionary<int, MapAchievementBox> spawnedBoxes = new Dictionary<int, MapAchievementBox>();
    private HashSet<int> pendingBoxes = new HashSet<int>();



    /// <summary>
    /// Deactivates the template box so it stays hidden. Each clone is activated explicitly after it
    /// has been positioned.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        MapAchievementBoxPrefab.SetActive(false);
    }




    /// <summary>
    /// Stops any SpawnGiftBox coroutines still waiting for their button, so those boxes are never
    /// created.
    /// </summary>
    private void OnDisable()
    {
        StopAllCoroutines();
        pendingBoxes.Clear();
    }




    ///////// BUTTONS ////////

    public SelectLevel GetLevelButton(int id = 1){
		// Theme comes from the level's sprite data. A button is reused only if it is inactive and
		// its theme matches, otherwise a new one is instantiated from that level's prefab.
		LevelButtonTheme theme = SpriteLoader.Instance.GetLevel(id).theme;
		foreach (SelectLevel button in spawnedButtons)
		{
			if (!button.IsActive && button.theme == theme)
			{
				button.IsActive = true;
				return button;
			}
		}
		return SpawnLevelButton(id);
	}

	public SelectLevel SpawnLevelButton(int id = 1){
		LevelButtonTheme theme = SpriteLoader.Instance.GetLevel(id).theme;

		GameObject buttonObj = Instantiate(SpriteLoader.Instance.GetLevel(id).buttonPrefab);
		SelectLevel button = buttonObj.GetComponentInChildren<SelectLevel>();
		button.theme = theme;

		button.IsActive = true;
		spawnedButtons.Add(button);
		return button;
	}

	SelectLevel FindSpawnedLevelButton(int levelId){
		foreach (SelectLevel b in spawnedButtons) {
			if (b.ID == levelId) {
				return b;
			}
		}
		return null;
	}

	// Attempt to spawn gift box
	public void SpawnAchievmentBox(int level)
	{
		if (!spawnedBoxes.ContainsKey(level) && pendingBoxes.Add(level))
		{
			StartCoroutine (SpawnGiftBox (level));
		}
	}

	private IEnumerator SpawnGiftBox(int level)
	{
		Debug.Log ("Trying to spawn box at: " + level);
		// Polls every frame until some spawned button reports this level ID.
		yield return new WaitUntil (() => FindSpawnedLevelButton (level) != null);
		Debug.Log ("Spawning box at: " + level);
		
		GameObject myBox = Instantiate(MapAchievementBoxPrefab);
		myBox.transform.SetParent (transform, true);
		myBox.transform.position = FindSpawnedLevelButton(level).transform.position + new Vector3 (0f, 0f, 0f);
		myBox.SetActive (true);

		MapAchievementBox box = myBox.GetComponentInChildren<MapAchievementBox> ();
		box.Initialize(level);

		pendingBoxes.Remove (level);
		spawnedBoxes.Add (level, box);
	}

	public MapWorld GetWorld(int number)
	{
		// Out-of-range numbers are clamped before the lookup. For example, 0 looks up level 1 and
		// 5000 looks up level 4000.
		number = Mathf.Clamp(number, 1, MAXLEVEL);

		foreach (MapWorld world in worlds)
		{
			if (world.Contains(number))
			{
				return world;
			}
		}

		WelrinorLog.Error ("Cannot find MapWorld for level: " + number);
		return null;
	}

	public SelectLevel GetLevel(int number)
	{
		// GetWorld can return null when no world contains the level, and this line dereferences
		// the result directly.
		return GetWorld(number).GetLevel(number);
	}

	#region RESET

	public static void ResetAllValue()
	{
		LevelSelectController.FinishedSetup = false;
		LevelSelectController.UsingLevelUp = false;
		LevelSelectController.IsSecondWitchAttack = false;
	}
	#endregion RESET
}
