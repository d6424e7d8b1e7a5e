/*
 * Loads the map achievement boxes from a Resources text file into a list and answers lookups by
 * level. Initialize must run before IsAchievementLevel or GetAchievement, because both read the
 * list that it creates.
 */
using System.Collections.Generic;
using Welrinor;
using UnityEngine;

public class WelrinorMapAchievementManager : WelrinorSingleton<WelrinorMapAchievementManager>
{
    private const string FILE_NAME = "MapData/config_achievement_boxes";
    private List<WelrinorMapAchievement> achievements;

    public void Initialize()
    {
        ReadAchievementsFromFile();
    }

    private void ReadAchievementsFromFile()
    {
        var file = (TextAsset)Resources.Load(FILE_NAME, typeof(TextAsset));
        // Splitting on both CR and LF and dropping empty entries handles either line ending and
        // ignores blank lines.
        string[] dataLines = file.ToString().Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

        WelrinorLog.Info("Game has " + dataLines.Length + " map achievements ");

        achievements = new List<WelrinorMapAchievement>();
        // Starting at 1 skips the first line as a header. The logged count above includes that
        // line.
        for (int i = 1; i < dataLines.Length; i++)
        {
            WelrinorMapAchievement achievement = ParseLine(dataLines[i]);
            if (achievement != null)
                achievements.Add(achievement);
        }
    }

    private WelrinorMapAchievement ParseLine(string line)
    {
        // Commas and spaces both act as separators, and empty pieces are dropped, so "12, a" and
        // "12,a" split the same way.
        string[] split = line.Split(new[] { ',', ' ' }, System.StringSplitOptions.RemoveEmptyEntries);

        // Rows without exactly seven fields are logged and skipped rather than stopping the load.
        if (split.Length != 7)
        {
            WelrinorLog.Error("Achievement must have 8 values in order: " +
                             line);
            return null;
        }

        // The third field becomes OpeningAnim and the fourth becomes UnlockedAnim. For example,
        // "12,a,b,c,5,10,20" gives Level 12, LockedAnim a, OpeningAnim b, UnlockedAnim c and gems
        // {5,10,20}. A field that is not a number makes int.Parse throw.
        return new WelrinorMapAchievement
        {
            Level = int.Parse(split[0]),
            LockedAnim = split[1],
            UnlockedAnim = split[3],
            OpeningAnim = split[2],
            RewardGems = new[] { int.Parse(split[4]), 
								int.Parse(split[5]), 
								int.Parse(split[6])}
        };
    }

    public bool IsAchievementLevel(int level)
    {
        // Levels outside 1 to MAXLEVEL return false without a search.
        if (level > 0 && level <= BranchPairSetup.MAXLEVEL)
        {
            foreach (var item in achievements)
            {
                if (item.Level == level)
                    return true;
            }
        }

        return false;
    }

    public WelrinorMapAchievement GetAchievement(int level)
    {
        foreach (var item in achievements)
        {
            if (item.Level == level)
                return item;
        }
        // A level with no row returns null, so callers must check the result.
        return null;
    }
}
