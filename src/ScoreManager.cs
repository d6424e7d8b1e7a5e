/*
 * Keeps the player's best level score. The score is read from and written to ObscuredPrefs under
 * HighScorePP, merged with the game service's LevelScore value once the player connects, and
 * submitted to that board when beaten. Initialize loads the local value and unlocks levels up to
 * it, then waits for OnPlayerConnected. GameServiceDataLoaded raises the local score to the cloud
 * score when that is higher, saves it, and five seconds later fills in missing level scores.
 * RefreshPause reads the stored value again.
 */
using UnityEngine;
using Welrinor;
using System.Text;

public class ScoreManager : WelrinorSingleton<ScoreManager>
{
    public const string HIGH_SCORE_PP = "HighScorePP";
    private const string EVENT_HIGH_SCORE = "EventFetchScore";
    public int MAX_LEVELS
    {
        get { return 4000; }
    }
    public long HighScore;

    public void Initialize()
    {
        ReadScore();
        WelrinorLog.Info("ScoreManager : Local HighScore = " + HighScore);

        CheckLevelsAreUnlocked(HighScore);

        UM_GameServiceManager.OnPlayerConnected -= GameServiceDataLoaded;
        UM_GameServiceManager.OnPlayerConnected += GameServiceDataLoaded;
    }

    public void GameServiceDataLoaded()
    {
        // Unsubscribing on the first call makes the cloud merge run at most once per Initialize.
        UM_GameServiceManager.OnPlayerConnected -= GameServiceDataLoaded;

        // The merge runs only when the event manager reports EventFetchScore as ready. The cloud
        // value can only raise HighScore: local 120 with cloud 150 gives 150, while local 200 with
        // cloud 150 keeps 200.
        if (WelrinorSingleton<WelrinorEventManager>.Instance.IsReady(EVENT_HIGH_SCORE, true))
        {
            var score = UM_GameServiceManager.Instance.GetCurrentPlayerScore("LevelScore", UM_TimeSpan.ALL_TIME, UM_CollectionType.FRIENDS);

            if (score != null)
            {
                long highScoreCloud = score.LongScore;
                WelrinorLog.Info("ScoreManager highScoreCloud = " + highScoreCloud);
                if (HighScore < highScoreCloud)
                {
                    HighScore = highScoreCloud;
                }
                WelrinorSingleton<WelrinorEventManager>.Instance.ResetRegisterEventHours(EVENT_HIGH_SCORE, 48f);
            }
            SaveScores();

            LeanTween.delayedCall(this.gameObject, 5, () =>
            {
                CheckLevelsAreUnlocked(HighScore, true);
            });
        }
    }

    public void SubmitScore(int score)
    {
        if (score > HighScore)
        {
            HighScore = score;
            SaveScores();

            if (WelrinorSingleton<LoginManager>.Instance.IsConnected)
            {
                // A new best score from a connected player is not submitted when AppInfoReader
                // reports a future version and the score is 3900 or more. The score has already
                // been saved locally at this point.
                if (WelrinorSingleton<AppInfoReader>.Instance.IsFutureVersion() && score >= 3900)
                {
                    WelrinorLog.Warn("Not submitting Testing score : " + score);
                    return;
                }
                UM_GameServiceManager.Instance.SubmitScore("LevelScore", score, 0L);
            }
        }
    }

    public void ReadScore()
    {
        HighScore = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetLong(HIGH_SCORE_PP);
    }

    public void SaveScores()
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetLong(HIGH_SCORE_PP, HighScore);
    }

    protected override void RefreshPause()
    {
        base.RefreshPause();
        ReadScore();
    }

    public void CheckLevelsAreUnlocked(long levelNumber, bool setScore = false)
    {
        if (setScore)
        {
            var sb = new StringBuilder();
            // For each level from 1 up to levelNumber minus 1, capped at 3999, that still has
            // score 0, this stores a random score between the level's one-star and two-star
            // scores. For example, levelNumber 5 checks levels 1 to 4.
            for (int l = 1; l < levelNumber && l < 4000; l++)
            {
                if (LevelPlayerPrefs.GetScore(l) == 0)
                {
                    sb.Append(l).Append(",");
                    LevelPlayerPrefs.SetScore(l, UnityEngine.Random.Range(LevelPlayerPrefs.GetScoreForStar(l, 1), LevelPlayerPrefs.GetScoreForStar(l, 2)));
                }
            }

            if (sb.Length > 0)
            {
                WelrinorLog.Warn("ScoreManager: Default setting score: " + sb.ToString());
            }
        }
        WelrinorLog.Warn("ScoreManager: Default setting score: " + levelNumber);
        // The unlock is applied on every call, whether or not setScore is true, with the long
        // value cast to int.
        LevelPlayerPrefs.SetUnlock((int)levelNumber);
    }
}
