/*
 * Wraps the platform game-service client for leaderboards and achievements, acting only while the
 * login manager reports a connection. Reporting methods walk a fixed ladder of thresholds with
 * short-circuiting calls to SubmitAchievement. Each call therefore unlocks at most one achievement
 * and reveals the next one in the chain.
 */
using UnityEngine;
using Welrinor;
using SA.Common.Pattern;
using SA.Common.Models;

public class GameServiceManager : WelrinorSingleton<GameServiceManager>
{
    public const string SCORE_LEADERBOARD_ID = "LevelScore";

    public class AchievementIds
    {
        public const string CURSEDBEACH = "CursedBeach";
        public const string TRIBALTOWN = "TribalTown";
        public const string BEACHDESERT = "BeachDesert";
        public const string MISTYMOUNTAINS = "MistyMountains";
        public const string SANDYBEACH = "SandyBeach";
        public const string JUNGLE = "Jungle";
        public const string LAVAOFDOOM = "LavaofDoom";
        public const string LASTTREK = "LastTrek";
        public const string LOSTBRIDGE = "LostBridge";
        public const string RICH = "Rich";
        public const string RICHER = "Richer";
        public const string RICHEST = "Richest";
    }

    /// <summary>
    /// Thresholds paired by name with AchievementIds: level numbers for the map areas, gem counts
    /// for the three Rich tiers.
    /// </summary>
    public class AchievementValues
    {
        public const int CURSEDBEACH = 18;
        public const int TRIBALTOWN = 73;
        public const int BEACHDESERT = 130;
        public const int MISTYMOUNTAINS = 190;
        public const int SANDYBEACH = 232;
        public const int JUNGLE = 290;
        public const int LAVAOFDOOM = 356;
        public const int LASTTREK = 405;
        public const int LOSTBRIDGE = 515;
        public const int RICH = 200;
        public const int RICHER = 500;
        public const int RICHEST = 5000;
    }

    public void Initialize()
    {
    }

    public void ShowLeaderboardsUI()
    {
        if (PromptConnect())
        {
            UM_GameServiceManager.Instance.ShowLeaderBoardsUI();
        }
    }

    public void ShowLeaderboardHighScoreUI()
    {
        if (PromptConnect())
        {
            UM_GameServiceManager.Instance.ShowLeaderBoardUI(SCORE_LEADERBOARD_ID);
        }
    }

    public void ShowAchievementUI()
    {
        if (PromptConnect())
        {
            UM_GameServiceManager.Instance.ShowAchievementsUI();
        }
    }

    /// <summary>
    /// Example: with 600 gems and Rich below 100 progress, Rich is unlocked, Richer is revealed and
    /// true is returned without testing Richer. Once Rich reads as complete, Check skips it, and a
    /// later call reaches Richer.
    /// </summary>
    public bool ReportRich(int gems)
    {
        if (!LoginManager.Instance.IsConnected)
        {
            return false;
        }

        return SubmitAchievement(gems, AchievementValues.RICH, AchievementIds.RICH, AchievementIds.RICHER)
            || SubmitAchievement(gems, AchievementValues.RICHER, AchievementIds.RICHER, AchievementIds.RICHEST)
            || SubmitAchievement(gems, AchievementValues.RICHEST, AchievementIds.RICHEST);
    }

    /// <summary>
    /// Same ladder for levels, tested lowest first. A level of 200 clears the first four
    /// thresholds, but each call unlocks only the lowest one still under 100 progress.
    /// </summary>
    public bool ReportAllLevelAchievements(int level)
    {
        if (!LoginManager.Instance.IsConnected)
        {
            return false;
        }

        return SubmitAchievement(level, AchievementValues.CURSEDBEACH, AchievementIds.CURSEDBEACH, AchievementIds.TRIBALTOWN)
            || SubmitAchievement(level, AchievementValues.TRIBALTOWN, AchievementIds.TRIBALTOWN, AchievementIds.BEACHDESERT)
            || SubmitAchievement(level, AchievementValues.BEACHDESERT, AchievementIds.BEACHDESERT, AchievementIds.MISTYMOUNTAINS)
            || SubmitAchievement(level, AchievementValues.MISTYMOUNTAINS, AchievementIds.MISTYMOUNTAINS, AchievementIds.SANDYBEACH)
            || SubmitAchievement(level, AchievementValues.SANDYBEACH, AchievementIds.SANDYBEACH, AchievementIds.JUNGLE)
            || SubmitAchievement(level, AchievementValues.JUNGLE, AchievementIds.JUNGLE, AchievementIds.LAVAOFDOOM)
            || SubmitAchievement(level, AchievementValues.LAVAOFDOOM, AchievementIds.LAVAOFDOOM, AchievementIds.LASTTREK)
            || SubmitAchievement(level, AchievementValues.LASTTREK, AchievementIds.LASTTREK, AchievementIds.LOSTBRIDGE)
            || SubmitAchievement(level, AchievementValues.LOSTBRIDGE, AchievementIds.LOSTBRIDGE);
    }

    /// <summary>
    /// Unlocks achId only when value reaches achValue and Check passes, then reveals nextId if one
    /// is given; the last rung of each ladder passes no nextId.
    /// </summary>
    private bool SubmitAchievement(int value, int achValue, string achId, string nextId = null)
    {
        if (value >= achValue && Check(achId))
        {
            UM_GameServiceManager.Instance.UnlockAchievement(achId);
            if (!string.IsNullOrEmpty(nextId))
            {
                UM_GameServiceManager.Instance.RevealAchievement(nextId);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Progress under 100 counts as not yet complete; the connection test repeats the one both
    /// public callers already made.
    /// </summary>
    private bool Check(string id)
    {
        return LoginManager.Instance.IsConnected && UM_GameServiceManager.Instance.GetAchievementProgress(id) < 100;
    }

    /// <summary>
    /// When disconnected it starts a login and returns false, so the requested UI does not open on
    /// that call; the player has to ask again after connecting.
    /// </summary>
    bool PromptConnect()
    {
        if(!LoginManager.Instance.IsConnected)
        {
            LoginManager.Instance.Connect();
            return false;
        }

        return true;
    }
}
