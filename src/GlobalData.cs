/*
 * Holds the game-wide level state: the current level number, per-level target and star-score
 * configuration, and a table of score-reward rules. LoadLevelData fills the configuration map and
 * reward table once and unlocks level 1. The boss checks classify a level number by divisibility.
 * When they get 0, they fall back to the stored current level.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Google2u;
using Welrinor;


public class GlobalData
{
	public class LevelConfigData
	{
        public LevelConfigData(int level, int squirrelBirds, int balls, int starOne, int starTwo, int starThree)
        {
            Level = level;
            SquirrelBirds = squirrelBirds;
            Balls = balls;
            StarOneScore = starOne;
            StarTwoScore = starTwo;
            StarThreeScore = starThree;
        }

        public int Level { get; private set; }
        public int SquirrelBirds { get; private set; }
        public int Balls { get; private set; }
        public int StarOneScore { get; private set; }
        public int StarTwoScore { get; private set; }
        public int StarThreeScore { get; private set; }

        public override string ToString()
        {
            return string.Format("[LevelConfigData: Level={0}, SquirrelBirds={1}, Balls={2}, StarOneScore={3}, StarTwoScore={4}, StarThreeScore={5}]", Level, SquirrelBirds, Balls, StarOneScore, StarTwoScore, StarThreeScore);
        }
    }

    /// <summary>
    /// Keyed by level number and replaced wholesale by LoadLevelData, so references taken before a
    /// reload keep pointing at the old map.
    /// </summary>
    public static Dictionary<int,LevelConfigData> LevelConfigDataMap = new Dictionary<int, LevelConfigData>();
    public static int[,] PointReward = new int[15,4];
    public static bool DataLoaded = false;
    /// <summary>
    /// Starts at 1 and changes only through SetCurrentLevel; IsValidLevel checks it against
    /// 1..BranchPairSetup.MAXLEVEL.
    /// </summary>
    private static int Level = 1;

    public GlobalData()
    {
    
    }
        
	
    public static int GetCurrentLevel()
    {
        return Level;
    }

    public static bool IsValidLevel()
    {
        return GetCurrentLevel() > 0 && GetCurrentLevel() <= BranchPairSetup.MAXLEVEL;
    }

    /// <summary>
    /// True for every multiple of 20, which already covers the multiples of 50 and 100. For
    /// example, 40, 50 and 100 are all dragon levels, while 30 is not.
    /// </summary>
    public static bool IsDragonLevel(int level = 0)
    {
        if(level == 0)
        {
            level = Level;
        }
        return IsDragonDoubleBossLevel(level) || IsDragonMiniBossLevel(level) || level % 20 == 0;
    }

    public static bool IsDragonMiniBossLevel(int level = 0)
    {
        if (level == 0)
        {
            level = Level;
        }
        // Multiples of 100 are excluded, so 50 and 150 are mini-boss levels but 100 and 200 are
        // double-boss levels.
        return !IsDragonDoubleBossLevel(level) && level % 50 == 0;
    }

    public static bool IsDragonDoubleBossLevel(int level = 0)
    {
        if (level == 0)
        {
            level = Level;
        }
        return  level % 100 == 0;
    }

    public static void SetCurrentLevel(int lvl)
    {
        Level = lvl;
    }

    /// <summary>
    /// Runs only once unless forceRefresh is set. A map with fewer entries than MAXLEVELADDED is
    /// logged as an error but still used.
    /// </summary>
    public static void LoadLevelData(bool forceRefresh = false)
    {
        if(DataLoaded && !forceRefresh)
        {
            return;
        }

        LevelConfigDataMap.Clear();
        LevelConfigDataMap = WelrinorSingleton<LevelsConfigDownloader>.Instance.GetRawData();
        if(LevelConfigDataMap.Count < BranchPairSetup.MAXLEVELADDED)
        {
            WelrinorLog.Error("Invalid data. Max level = " + BranchPairSetup.MAXLEVELADDED + " but configured data for " + LevelConfigDataMap.Count);
        }

        // Parses the rules file with 4 columns per row, which matches the width of PointReward's
        // initial 15x4 shape.
        PointReward = MyUtilities.ParseFile("MapData/config_high_score_rules", 4);
        LevelPlayerPrefs.SetUnlock(1);
        DataLoaded = true;
    }
}
