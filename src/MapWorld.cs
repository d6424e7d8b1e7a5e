/*
 * Lays out one map world of level buttons. SetWorldId numbers its buttons from (id-1)*20+1, scales
 * them by resolution, sets its gate index and stacks the world vertically by WORLD_VERTICAL_OFFSET
 * per world. GetLevel finds a button by level number. IsWorth tells whether this world holds the
 * newly unlocked level, the level before it, or the highest unlocked level. SetVisibility shows or
 * hides the content and numbers the buttons the first time the world becomes visible.
 */
using System.Collections;
using System.Collections.Generic;
using Welrinor;
using UnityEngine;

public class MapWorld : MonoBehaviour
{
    const float WORLD_VERTICAL_OFFSET = 15.36004f;

    public int WorldId { get; private set; }

    public int minLevel, maxLevel;

    public GameObject content;

    public SelectLevel[] levels;

    bool initialized;

    public void SetWorldId(int id, Transform parent)
    {
        WorldId = id;
        name = "World_" + id;
        // World 3 starts at (3-1)*20+1 = 41; with 20 buttons, index ends at 61 and maxLevel
        // becomes 60.
        int index = (WorldId - 1) * 20 + 1;
        minLevel = index;
        Vector3 itemReducer = WelrinorUILib.LerpResolution(0.9f, 1) * Vector3.one;
        for (int i = 0; i < levels.Length; i++)
        {
            levels[i].SetLevel(index++);
            levels[i].transform.localScale = itemReducer;
        }
        maxLevel = index - 1;

        GetComponentInChildren<GateItem>(true).SetMyIndex(WorldId - 1);
        transform.SetParent(parent, false);

        // World 3 sits 2 × 15.36004 units above world 1 in the parent's local space.
        transform.localPosition = Vector3.up * (WorldId - 1) * WORLD_VERTICAL_OFFSET;
    }

    private void CheckLevelInitialized()
    {
        // Buttons are collected from children only when none are assigned. The error logs when
        // their count does not span minLevel..maxLevel, for example min 41 and max 60 with 19
        // buttons.
        if (levels == null || levels.Length == 0)
        {
            levels = GetComponentsInChildren<SelectLevel>(true);
            if (levels.Length > 0 && minLevel + levels.Length - 1 != maxLevel)
            {
                WelrinorLog.Error(name + " Min =" + minLevel + " , Max =" + maxLevel + " Buttons = " + levels.Length);
            }
        }
    }

    public bool Contains(int level)
    {
        return minLevel <= level && level <= maxLevel;
    }

    public SelectLevel GetLevel(int number)
    {
        CheckLevelInitialized();
        
        
        if (levels != null)
        {
            foreach (var l in levels)
            {
                if(l.ID == number){
                    return l;
                }
            }
            // When no button has a matching ID, a button whose name starts with the number and a
            // dot, such as "41.", is used instead.
            WelrinorLog.Error("Level [ " + number + " is not initilized");
            var n = number + ".";
            foreach (var l in levels)
            {
                if(l.name.StartsWith(n)){
                    return l;
                }
            }
        }
        WelrinorLog.Error(this.gameObject.name + " MapWorld: Cannot find level: " + number);

        return null;
    }

    public bool IsWorth()
    {
        // A pending new unlock takes priority, and a world matches if it holds that level or the
        // one before. For new level 41, both the world holding 40 and the world holding 41 match.
        if(LevelSelectController.NewUnlockedLevel>0){
             return Contains(LevelSelectController.NewUnlockedLevel) || Contains(LevelSelectController.NewUnlockedLevel - 1);
        }else if(UnlockManager.HasInstance){
            return Contains(UnlockManager.Instance.MaxLevelUnlocked);
        }
        return false;
    }

    
	public void SetVisibility (bool isNearCamera)
	{
        InitializeLevels(isNearCamera);
	}

    void InitializeLevels(bool val){
        if(content != null){
			content.SetActive(val);
		}

        // Buttons are numbered only on the first visible call; later calls just toggle the
        // content.
        if ( val && !initialized )
            { // Very esential to load levels only when visible.
                for (int i = 0; i < levels.Length; i++)
                {
                    levels[i].SetLevel(minLevel + i);
                }

                initialized = true;
             }
    }

    IEnumerator InitLevelCor(bool val){
        CheckLevelInitialized();
		for (int i = 0; i < levels.Length; i++)
		{
			// Pauses 0.05 s of real time before buttons at indexes 0, 5, 10 and so on, spreading
			// the numbering over several frames.
			if(i % 5 == 0)
			{
                yield return new WaitForSecondsRealtime(0.05f);
            }
            levels[i].SetLevel(minLevel + i);

        }
        initialized = true;
    }
}
