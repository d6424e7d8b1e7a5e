/*
 * Shuffles level contents inside fixed ranges when it starts. Levels 101 to 1500 are processed in
 * batches of 50, and double-boss levels keep their place. Each batch builds a random permutation
 * of its levels and reads the CSV config and every level data file into memory. It then rewrites
 * each level's config line and data file with those of the level it maps to. Nothing is written to
 * disk while isDryRun is true.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System;
using UnityEditor;
using System.IO;


public class EditorLevelShuffle : MonoBehaviour
{
	public bool isDryRun = true;

	private static string FOLDER = "/Bubble Shooter Original/Resources/MapData/";
	private static string CONFIG_FILE = FOLDER + "GameLevelsConfig.csv";
	private static string LEVEL_FILE_PRE = FOLDER + "Levels/config_level_data_{0}.txt";

	int minLevel = 101; // 101
	int maxLevel = 1500; // 1500
	int batchSize = 50; // 50

	void Awake()
	{
		// Rebuilds the paths under the project's Assets folder; the static initial values are only
		// relative.
		FOLDER = Application.dataPath + "/Bubble Shooter Original/Resources/MapData/";
		CONFIG_FILE = FOLDER + "GameLevelsConfig.csv";
		LEVEL_FILE_PRE = FOLDER + "Levels/config_level_data_{0}.txt";
	}

	void Start()
	{
		int startLevel = minLevel;
		while(startLevel <= maxLevel)
		{
			// Batches are 101–150, 151–200, and so on up to 1451–1500; the last batch is cut off
			// at maxLevel.
			int endLevel = Mathf.Min(startLevel + batchSize - 1, maxLevel);
			// A batch of a single level has nothing to swap with and is skipped.
			if (startLevel < endLevel) 
			{
				FixIt(startLevel,endLevel);
			}
			startLevel = endLevel+1;
		}
		Debug.LogWarning ("---- Done -----");
	}

	int GetLevel(string line)
	{
		try
		{
			// The level number is the first comma-separated field. A line that doesn't parse gives
			// 0, which the filters below reject.
			return int.Parse(line.Split(",".ToCharArray())[0]);
		}
		catch(Exception e)
		{
			Debug.LogWarning("Cannot find level: "+line);
			return 0;
		}
	}

	void FixIt(int start, int end)
	{
		List<int> existingLevels = new List<int>();
		for (int i=start; i<=end; i++) 
		{
			if(i > 0 && !GlobalData.IsDragonDoubleBossLevel(i))
				existingLevels.Add(i);
		}
		List<int> shuffledLevels = new List<int>(existingLevels);
		// The two lists have the same order until this shuffle, so index i pairs each level with
		// its replacement.
		shuffledLevels.Shuffle();

		Debug.LogWarning("Shuffling ["+start+" , "+end+"]  = "+existingLevels.ToWelrinorString() );

		Dictionary<int, int> levelShuffleMap = new Dictionary<int, int>();
		for(int i=0; i<existingLevels.Count;i++)
		{levelShuffleMap[existingLevels[i]] = shuffledLevels[i];}

		Debug.LogWarning (levelShuffleMap.ToWelrinorString ());

		string[] oldLines = File.ReadAllLines (CONFIG_FILE);

		Dictionary<int, string> levelToConfig = new Dictionary<int, string>();
		// Index 0 is the CSV header, so it is skipped. If a level appears twice, its later line
		// wins.
		for(int i=1; i<oldLines.Length;i++)
		{
			levelToConfig[GetLevel (oldLines[i])] = oldLines[i];
		}

		Dictionary<int, string> levelToData = new Dictionary<int, string>();
		for (int i=start; i<=end; i++) 
		{
			// Every level file in the range is read before anything is written, so later swaps
			// never read data overwritten earlier. Each of these files must exist.
			levelToData.Add (i, File.ReadAllText (string.Format (LEVEL_FILE_PRE, i)));
		}

		string[] newLines = oldLines.Clone () as string[];
		for(int i=1; i<newLines.Length;i++)
		{
			int level = GetLevel(newLines[i]);
			if(level>0 && start <= level && level <= end && !GlobalData.IsDragonDoubleBossLevel(level))
			{
				
				Debug.Log (" ["+level+"] Processing level: "+newLines[i]);

				if (!levelShuffleMap.ContainsKey(level)) 
				{
					Debug.LogError ("Cannot find level in levelShuffleMap: "+level);
				}
				var desiredLevel = levelShuffleMap[level];
				
				if (desiredLevel == level)
					continue;

				Debug.Log ("Replacing Level ["+level+"] with ["+desiredLevel+"]");

				if (!levelToConfig.ContainsKey(desiredLevel)) 
				{
					Debug.LogError ("Cannot find level in existing config: "+desiredLevel);
				}

				// The target level's line is copied, then its leading number is replaced with this
				// level's own. For example, if 120 maps to 137, row 120 receives 137's settings
				// but still begins with 120.
				newLines[i] = levelToConfig[desiredLevel];// Actual line import here!!!!!
				if(!newLines[i].StartsWith(desiredLevel+""))
				{Debug.LogError ("Newline = "+newLines[i]+" must start with : "+desiredLevel);}

				newLines[i] = level +newLines[i].Substring((desiredLevel+"").Length);
				
				if(!isDryRun)
					File.WriteAllText (string.Format (LEVEL_FILE_PRE, level), levelToData[desiredLevel]);
			}
		}

		if(!isDryRun)
			File.WriteAllLines (CONFIG_FILE, newLines);
	}
}
