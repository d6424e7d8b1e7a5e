/*
 * On start, shows total stars against three per unlocked level, counting one level fewer when the
 * highest unlocked level is 4001.
 */
using UnityEngine;

public class TotalStarsCounter : WelrinorText {
	public int totalStars;
	public int totalLevels;
	
	void Start () {
		totalStars = LevelPlayerPrefs.GetTotalStars();
        totalLevels = LevelPlayerPrefs.GetMaxUnlockedLevel();

        //Exception for last level, subtract 1 from totalLevels
        if (totalLevels == 4001)
            totalLevels--;

        // Example: 4001 unlocked becomes 4000 levels, so the value shown is out of 12000.
        Set(totalStars + "/" + (3 * totalLevels).ToString());
	}
}
