/*
 * Counts the balls used in the current level and, when the level ends, sends a win, level-up or
 * loss analytics event, sampled by level. LevelStarted resets the count and stores the level.
 * BallShooted and BoostUsed add to the count, and LevelFinished reads both values.
 */
using Welrinor;
using UnityEngine;

public class LevelPlayMonitor : WelrinorSingleton<LevelPlayMonitor>
{
    private const string CATEGORY = "LevelMonitor";

    int myBallCount = 0;
    int myLevelNum = 0;
    const int BOOST_BALLS_ADDITION = 3;

    /// <summary>
    /// Boosts that count as balls played; each adds BOOST_BALLS_ADDITION to the level's ball count.
    /// </summary>
    public enum BoostTypes { magic, fireBall, bomb, Peek }

    public LevelPlayMonitor()
    {
    }

    /// <summary>
    /// Resets the count for a new level. The local play report is made only for levels 1 through
    /// 4000.
    /// </summary>
    public void LevelStarted(int level)
    {
        myBallCount = 0;
        myLevelNum = level;
        
        if (0 < level && level <= 4000)
        {
            LocalAnalytics.Instance.ReportLevelPlay(level);
        }
    }

    /// <summary>
    /// Chance in percent that a finish event is sent, rising with the level. For example, level 7
    /// gives 10, level 40 gives 50 and level 300 gives 100. Levels below 1 fail the first test and
    /// get 25.
    /// </summary>
    float GetSamplingPercent()
    {
        int level = myLevelNum;

        if (1 <= level && level <= 10)
        {
            return 10; // Ten percent will be tracked
        }
        else if (level <= 25)
        {
            return 25;
        }
        else if (level <= 50)
        {
            return 50;
        }
        else if (level <= 100)
        {
            return 75;
        }
        else
        {
            return 100;
        }
    }
    public void LevelFinished(bool won, bool usedLevelUp, int score)
    {
        string lvl = myLevelNum.ToLevelString();
        string label = "Game-" + lvl;
        // Finishes that used a level-up are always reported. All others must pass the sampling
        // roll first.
        if (!usedLevelUp)
        {
            if (!WelrinorRandom.getRandomWeightageBool(GetSamplingPercent()))
            {
                return;
            }
        }
        if (won && !usedLevelUp)
        {
            WelrinorGoogleAnalytics.Client.SendEventHit(LevelPlayMonitor.CATEGORY, "Win", lvl,
                                                   myBallCount, null, null, label);
        }
        else if (won && usedLevelUp)
        {
            // Level-up wins send -1 where the other events send the ball count.
            WelrinorGoogleAnalytics.Client.SendEventHit(LevelPlayMonitor.CATEGORY, "LevelUp", lvl,
                                                   -1, null, null, label);
        }
        else
        {
            WelrinorGoogleAnalytics.Client.SendEventHit(LevelPlayMonitor.CATEGORY, "Lose", lvl,
                                                   myBallCount, null, null, label);
        }
    }

    public void BallShooted()
    {
        myBallCount++;
    }

    public void BoostUsed(int balls)
    {
        myBallCount += balls;
    }

    /// <summary>
    /// Every boost type adds the same fixed BOOST_BALLS_ADDITION balls, whatever the boost.
    /// </summary>
    public void BoostUsed(BoostTypes boost)
    {
        BoostUsed(BOOST_BALLS_ADDITION);
    }
}
