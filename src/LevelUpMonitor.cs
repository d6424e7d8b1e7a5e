/*
 * Counts how many times each level has been started and saves the counts as JSON under one
 * obscured prefs key. The counts decide when the level-up popup may appear and how many extra
 * balls a stuck player gets. Initialize must run first: it writes an empty map when no key exists
 * and then loads the stored map.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Welrinor;
using CodeStage.AntiCheat.ObscuredTypes;

public class LevelUpMonitor : WelrinorSingleton<LevelUpMonitor>
{
    const string PP_KEY = "LevelMonitorKey";

    Dictionary<int, int> levelToPlayCountMap = new Dictionary<int, int>();

    public LevelUpMonitor()
    {

    }

    public void Initialize()
    {
        if(!ObscuredPrefs.HasKey(PP_KEY))
        {
            levelToPlayCountMap = new Dictionary<int,int>();
            SaveMap();
        }
        ReadMap();
    }

    /// <summary>
    /// Each start increments the level's count, beginning at 1, and saves immediately.
    /// </summary>
    public void LevelStarted(int levelNum)
    {
        if (levelToPlayCountMap.ContainsKey(levelNum))
        {
            levelToPlayCountMap[levelNum]++;
        }
        else
        {
            levelToPlayCountMap.Add(levelNum, 1);
        }
        SaveMap();
    }

    /// <summary>
    /// The level needs 3 starts up to level 30, 2 starts up to level 100 and 1 start beyond that,
    /// and only 1 once purchases reach 5 dollars. For example, level 50 after 2 starts returns
    /// true.
    /// </summary>
    public bool CheckLevelUpPopup(int levelNum)
    {
        bool valid = false;
        int minimumPlayCount = 3; //3 is the biggest value

        if (levelNum <= 30) 
        {
            minimumPlayCount = Math.Min(minimumPlayCount, 3);
        }
        else if (levelNum <= 100)
        {
            minimumPlayCount = Math.Min(minimumPlayCount, 2);
        }
        else // Level 101 and beyond
        {
            minimumPlayCount = Math.Min(minimumPlayCount, 1);
        }

        if (LocalAnalytics.Instance.GetDollarsInAppPurchase() >= 5)
        {
            minimumPlayCount = Math.Min(minimumPlayCount, 1); 
        }
        
        int playcount = GetPlayCount(levelNum);
        valid = (playcount >= minimumPlayCount);

        if (valid)
        {
            WelrinorLog.Info("Will show level up now as user have played : " + playcount);
        }

        return valid;
    }

    public int GetPlayCount(int levelNum)
    {
        if (levelToPlayCountMap.ContainsKey(levelNum))
        {
            return levelToPlayCountMap[levelNum];
        }
        return 0;
    }

    public int GetExtraBalls(int level)
    {
        return GetBonusBalls(GetPlayCount(level));
    }

    /// <summary>
    /// Bonuses add up by tier. Below 4 plays it gives 0, at 4 it gives 5, at 13 it gives 15 and at
    /// 18 it gives 25. At 40 it reaches 45 plus 5, so 50, and at 50 plays 45 plus 10, so 55.
    /// </summary>
    private int GetBonusBalls(int playCount)
    {
        int PLAY_UNIT_BOOST = 5;
        int bonus = 0;
        if (playCount >= 4)
        {
            bonus += PLAY_UNIT_BOOST;
        }
        if (playCount >= 8)
        {
            bonus += PLAY_UNIT_BOOST;
        }
        if (playCount >= 13)
        {
            bonus += PLAY_UNIT_BOOST;
        }
        if (playCount >= 18)
        {
            bonus += 2 * PLAY_UNIT_BOOST;
        }
        if (playCount >= 25)
        {
            bonus += 2 * PLAY_UNIT_BOOST;
        }
        if (playCount >= 33)
        {
            bonus += 2 * PLAY_UNIT_BOOST;
        }
        if (playCount >= 40)
        {
            bonus += (1 + ((playCount - 40) / 10)) * PLAY_UNIT_BOOST;
        }

        WelrinorLog.Info("LevelUpMonitor:Player stuck PlayCount = " + playCount + " Awarding: " + bonus);
        return bonus;
    }

    void ReadMap()
    {
        if (ObscuredPrefs.HasKey(PP_KEY))
        {
            // Replaces the in-memory map with the stored one.
            levelToPlayCountMap = WelrinorJsonConvert.DeserializeObject<Dictionary<int, int>>(ObscuredPrefs.GetString(PP_KEY), null);
        }
    }

    void SaveMap()
    {
        ObscuredPrefs.SetString(PP_KEY, WelrinorJsonConvert.SerializeObject(levelToPlayCountMap, string.Empty));
    }
}
