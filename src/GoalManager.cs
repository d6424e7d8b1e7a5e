/*
 * Sends a one-time analytics event the first time a player completes certain milestone levels.
 * Achieved goals are kept in a list that is loaded lazily from ObscuredPrefs and written back on
 * Save, so an event is sent at most once per goal across sessions. GameOpened and CompletedLevel
 * both run the lazy load first, so SendGoal always has a list to check.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Facebook.Unity;
using Welrinor;
using Newtonsoft.Json;
using SA.Analytics.Google;

public class GoalManager : WelrinorSingleton<GoalManager>
{
    /// <summary>
    /// Newtonsoft serializes these enum values as numbers by default. Reordering or inserting
    /// entries would change which goals the stored list refers to.
    /// </summary>
    private enum OneTimeGoals
    {
        COMPLETE_LEVEL_0001,
        COMPLETE_LEVEL_0100,
        COMPLETE_LEVEL_0200,
        COMPLETE_LEVEL_0300,
        COMPLETE_LEVEL_0400,
        COMPLETE_LEVEL_0500,
        COMPLETE_LEVEL_0600,
        COMPLETE_LEVEL_0700,
        COMPLETE_LEVEL_0800,
        COMPLETE_LEVEL_0900,
        COMPLETE_LEVEL_1000,
        COMPLETE_LEVEL_1100,
        COMPLETE_LEVEL_1200,
        COMPLETE_LEVEL_1300,
        COMPLETE_LEVEL_1400,
        COMPLETE_LEVEL_1500,
        COMPLETE_LEVEL_1600,
        COMPLETE_LEVEL_1700,
        COMPLETE_LEVEL_1800,
        COMPLETE_LEVEL_1900,
        COMPLETE_LEVEL_2000
    }

    /// <summary>
    /// Goals already reported; this list is null until Initialize runs.
    /// </summary>
    private List<OneTimeGoals> alreadyAchieved;

    private const string PP_KEY = "AchievedGoals";

    private bool isInited;

    /// <summary>
    /// Loads at most once per instance. On the first launch there is no key yet, so an empty list
    /// is written first and the read that follows always finds a value.
    /// </summary>
    private void Initialize()
    {
        if (!isInited)
        {
            if (!ObscuredPrefs.HasKey(PP_KEY))
            {
                alreadyAchieved = new List<OneTimeGoals>();
                SavePrefabs();
            }

            alreadyAchieved = JsonConvert.DeserializeObject<List<OneTimeGoals>>(ObscuredPrefs.GetString(PP_KEY));
            isInited = true;
        }
    }

    public void GameOpened()
    {
        Initialize();
    }

    /// <summary>
    /// Only the exact levels 1 and 100, 200, … up to 2000 match; every other level does nothing
    /// beyond the lazy load.
    /// </summary>
    public void CompletedLevel(int level)
    {
        Initialize();

        if (level == 1)
        {
            SendGoal(OneTimeGoals.COMPLETE_LEVEL_0001);
        }
        else if (level == 100)
        {
            SendGoal(OneTimeGoals.COMPLETE_LEVEL_0100, 0.01f);
        }
        else if (level == 200)
        {
            SendGoal(OneTimeGoals.COMPLETE_LEVEL_0200, 0.02f);
        }
        else if (level == 300)
        {
            SendGoal(OneTimeGoals.COMPLETE_LEVEL_0300, 0.03f);
        }
        else if (level == 400)
        {
            SendGoal(OneTimeGoals.COMPLETE_LEVEL_0400, 0.04f);
        }
        else if (level == 500)
        {
            SendGoal(OneTimeGoals.COMPLETE_LEVEL_0500, 0.05f);
        }
        else if (level == 600)
        {
            SendGoal(OneTimeGoals.COMPLETE_LEVEL_0600, 0.06f);
        }
        else if (level == 700)
        {
            SendGoal(OneTimeGoals.COMPLETE_LEVEL_0700, 0.07f);
        }
        else if (level == 800)
        {
            SendGoal(OneTimeGoals.COMPLETE_LEVEL_0800, 0.08f);
        }
        else if (level == 900)
        {
            SendGoal(OneTimeGoals.COMPLETE_LEVEL_0900, 0.09f);
        }
        else if (level == 1000)
        {
            SendGoal(OneTimeGoals.COMPLETE_LEVEL_1000, 0.10f);
        }
        else if (level == 1100)
        {
            SendGoal(OneTimeGoals.COMPLETE_LEVEL_1100, 0.11f);
        }
        else if (level == 1200)
        {
            SendGoal(OneTimeGoals.COMPLETE_LEVEL_1200, 0.12f);
        }
        else if (level == 1300)
        {
            SendGoal(OneTimeGoals.COMPLETE_LEVEL_1300, 0.13f);
        }
        else if (level == 1400)
        {
            SendGoal(OneTimeGoals.COMPLETE_LEVEL_1400, 0.14f);
        }
        else if (level == 1500)
        {
            SendGoal(OneTimeGoals.COMPLETE_LEVEL_1500, 0.15f);
        }
        else if (level == 1600)
        {
            SendGoal(OneTimeGoals.COMPLETE_LEVEL_1600, 0.16f);
        }
        else if (level == 1700)
        {
            SendGoal(OneTimeGoals.COMPLETE_LEVEL_1700, 0.17f);
        }
        else if (level == 1800)
        {
            SendGoal(OneTimeGoals.COMPLETE_LEVEL_1800, 0.18f);
        }
        else if (level == 1900)
        {
            SendGoal(OneTimeGoals.COMPLETE_LEVEL_1900, 0.19f);
        }
        else if (level == 2000)
        {
            SendGoal(OneTimeGoals.COMPLETE_LEVEL_2000, 0.20f);
        }
    }

    /// <summary>
    /// The goal is recorded before the event is sent and is persisted only when Save runs. The rev
    /// argument is not used inside this method.
    /// </summary>
    private void SendGoal(OneTimeGoals goal, float rev = 0f)
    {
        if (!alreadyAchieved.Contains(goal))
        {
            alreadyAchieved.Add(goal);
            Manager.Client.SendEventHit("Goal", "Progress", goal.ToString());
        }
    }

    /// <summary>
    /// Persists the achieved goals along with the base class's own saving.
    /// </summary>
    protected override void Save()
    {
        base.Save();
        SavePrefabs();
    }

    private void SavePrefabs()
    {
        ObscuredPrefs.SetString(PP_KEY, JsonConvert.SerializeObject(alreadyAchieved));
    }
}
