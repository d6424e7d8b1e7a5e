/*
 * Stores each level's best score, the highest unlocked level and the total stars in obscured
 * prefs, and turns scores into stars using the thresholds in GlobalData.LevelConfigDataMap. The
 * total is a cached sum that is recomputed lazily. Score writes and deletes set a pending flag,
 * and the flag starts true, so the first read after launch always recomputes.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class LevelPlayerPrefs : MonoBehaviour {
	private static bool totalStarsUpdatePending = true;

	private static string GetScoreKey(int level) {
		return "ScoreLevel-" + level;
	}

	public static int GetStar(int level) {
	    return GetStar(level, GetScore(level));
	}

	/// <summary>
	/// Thresholds are checked from highest to lowest. With 1000/2000/3000, a score of 2500 gives 2
	/// stars. A missing or null config gives 0.
	/// </summary>
	public static int GetStar(int level, int score) {
        if(GlobalData.LevelConfigDataMap.ContainsKey(level))
        {
            GlobalData.LevelConfigData data = GlobalData.LevelConfigDataMap[level];
            if(data != null)
            {
                if(score >= data.StarThreeScore) 
                { 
                    return 3; 
                }
                if(score >= data.StarTwoScore) 
                { 
                    return 2; 
                }
                if(score >= data.StarOneScore) 
                { 
                    return 1; 
                }
            }
        }
        return 0;
	}

    public static int GetScoreForStar(int level, int star)
    {
        if (GlobalData.LevelConfigDataMap.ContainsKey(level))
        {
            GlobalData.LevelConfigData data = GlobalData.LevelConfigDataMap[level];
            if (data != null)
            {
                // Out-of-range star counts are clamped, so 0 returns the one-star score and 5
                // returns the three-star score.
                star = Mathf.Clamp(star, 1, 3);
                if (star == 1)
                {
                    return data.StarOneScore;
                }
                if (star == 2)
                {
                    return data.StarTwoScore;
                }
                if (star == 3)
                {
                    return data.StarThreeScore;
                }
            }
        }
        return 0;
    }
    
    public static int GetScore(int level) {
		return ObscuredPrefs.GetInt(GetScoreKey(level), 0);
	}

	public static void SetScore(int level, int score) {
		// Only a score equal to or above the stored one is written, so the stored value is the
		// best score.
		if (score >= GetScore (level)) {
			ObscuredPrefs.SetInt (GetScoreKey (level), score);
			totalStarsUpdatePending = true;
		}
	}

	public static void DeleteScore(int level) {
		ObscuredPrefs.DeleteKey (GetScoreKey (level));
		totalStarsUpdatePending = true;
	}

	public static bool GetUnlock(int level) {
		return level <= GetMaxUnlockedLevel();
	}

	/// <summary>
	/// Returns true only when this raises the maximum, which also submits the level to
	/// ScoreManager. Any level at or below the maximum already counts as unlocked.
	/// </summary>
	public static bool SetUnlock(int level) {
		if(level > GetMaxUnlockedLevel()) {
			SetMaxUnlockedLevel(level);
			ScoreManager.Instance.SubmitScore(level);
			return true;
		}
		return false;
	}

	public static void DeleteUnlock(int level) {
		// Unlocks are kept as a single maximum, so deleting a level relocks that level and every
		// level above it. Level 1 is never relocked.
		if(level <= GetMaxUnlockedLevel() && level >= 2) {
			SetMaxUnlockedLevel(level - 1);
		}
	}

	public static int GetMaxUnlockedLevel()
	{
		// Defaults to 1, so level 1 is unlocked when nothing has been stored.
		return ObscuredPrefs.GetInt("MaxUnlockedLevel", 1);
	}

	public static void SetMaxUnlockedLevel(int level)
	{
		ObscuredPrefs.SetInt("MaxUnlockedLevel", level);
		PlayerPrefs.Save();
	}

	public static int GetTotalStars()
	{
		UpdateTotalStars ();
		return ObscuredPrefs.GetInt("TotalStars", 0);
	}

	public static void SetTotalStars(int stars)
	{
		ObscuredPrefs.SetInt("TotalStars", stars);
	}

	/// <summary>
	/// Sums the stars for levels 1 to 4000, one config lookup each, but only when a score change
	/// has marked the total pending.
	/// </summary>
	private static void UpdateTotalStars()
	{
		if (totalStarsUpdatePending) {
			int stars = 0;
			for (int i = 1; i <= 4000; ++i) {
				stars += GetStar (i);
			}
			SetTotalStars (stars);
		}
		totalStarsUpdatePending = false;
	}
}
