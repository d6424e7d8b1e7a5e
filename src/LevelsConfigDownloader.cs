/*
 * Keeps a cached copy of the level table downloaded from a remote CSV and chooses between it and
 * the copy bundled in Resources. Initialize, which RefreshPause also calls, starts a download when
 * no cached text exists or the last fetch is older than REFRESH_HOURS. FileDownloaded stores the
 * text and the fetch time in prefs and asks GlobalData to reload level data. GetRawData parses the
 * bundled file and then the cached one, returns whichever has the higher version and records that
 * version in levelConfigVersion. ParseLevelConfig turns CSV text into a table keyed by level
 * number and skips rows that fail to parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Welrinor;
using UnityEngine;

using g = Google2u;

using Newtonsoft.Json;
using System.Xml.Serialization;


 
using CodeStage.AntiCheat.ObscuredTypes;


using UnityEngine.Analytics;


// REFRESH_HOURS: How frequently this class downloads new level config from S3
public class LevelsConfigDownloader : WelrinorSingleton<LevelsConfigDownloader> {

	private const int REFRESH_HOURS = 6;

	private const int EXPECTED_LENGTH = 10;
 
	public const int COL_LEVEL = 0;
	
	private const int COL_STAR1 = 1;
	private const int COL_STAR2 = 2;
	private const int COL_STAR3 = 3;
	
	private const int COL_AVG_WINBALLS = 4;

	public const int COL_DIFF_CATEGORY = 5;
	
	private const int COL_DIFF_SCORE = 6;
	
	private const int COL_BIRDS = 7;
	
	private const int COL_BALLS = 8;
	 
	private const int COL_RANGE = 9;
	 
	public const string CONFIG_FILE_NAME = "GameLevelsConfig";

	private const string RESOURCE_FOLDER_PATH = "MapData/";

	public const string CONFIG_FILE_EXTENSION = ".csv";
	
	/// <summary>
	/// Both prefs keys include the config file name, so each config file keeps its own cached text
	/// and fetch date.
	/// </summary>
	private const string PP_KEY = "LevelConfigKey" + CONFIG_FILE_NAME;

	private const string PP_LAST_FETCH_DATE = "LevelConfigFetchDate" + CONFIG_FILE_NAME;

	public const string RESOURCE_PATH = RESOURCE_FOLDER_PATH + CONFIG_FILE_NAME; // Do not Include ext  

	public const string CLOUD_PATH = "https://s3.amazonaws.com/game-data.example/ref/" + CONFIG_FILE_NAME + CONFIG_FILE_EXTENSION;
	
	/// <summary>
	/// GetRawData sets this to the version of the data it returns: the bundled version, or the
	/// cached version when that one is newer.
	/// </summary>
	public int levelConfigVersion;

	public bool  CanLoadFromCloud = true;

	public LevelsConfigDownloader()
	{
		 
	}
	  

	// REFRESH_HOURS BASED INITIAL LOAD CALL


	public void Initialize(){

		string fileText = ObscuredPrefs.GetString(PP_KEY, null);
		// With cached text present and a fetch stored 7 hours ago, 7 > 6 starts a download. With
		// no stored date, the DateTime.MinValue default makes the gap huge, so a download starts
		// as well.
		if(string.IsNullOrEmpty(fileText) || DateTime.UtcNow.Subtract(WelrinorPlayerPrefs.GetDate(PP_LAST_FETCH_DATE, DateTime.MinValue)).TotalHours > REFRESH_HOURS){
			DownloadNow();
		}
	}

	public void DeleteCache(){
		ObscuredPrefs.DeleteKey(PP_KEY);
		PlayerPrefs.DeleteKey(PP_LAST_FETCH_DATE);
	}

	public void DownloadNow(){
		WelrinorSingleton<DownloadText>.Instance.Download(CLOUD_PATH, FileDownloaded, true);
	}

	// PAUSE UPDATE OPPORTUNITY
	protected override void RefreshPause ()
	{
		base.RefreshPause ();
		Initialize();
	}

 	/// <summary>
 	/// An empty or null result leaves the previous cache and fetch date as they were and triggers
 	/// no reload.
 	/// </summary>
 	private void FileDownloaded(string fileText){
		if (!string.IsNullOrEmpty(fileText))
		{
			ObscuredPrefs.SetString(PP_KEY, fileText);
			// The fetch date moves forward only after text is stored, so each call to Initialize
			// keeps requesting a download until a non-empty file arrives.
			WelrinorPlayerPrefs.SetDate(PP_LAST_FETCH_DATE, DateTime.UtcNow);

			// NOW WE HAVE NEW FILE, UPDATE LEVEL DATA
			GlobalData.LoadLevelData(true);
		}
	}
	
	public LevelConfigFileData  GetRawDataLocal(){
  		TextAsset levelText = (TextAsset)Resources.Load(RESOURCE_PATH, typeof(TextAsset));

		return ParseLevelConfig(levelText.ToString());
	}
	
	// version of conf will be set when called, so make sure its called before you access this value externally.
	public Dictionary<int, GlobalData.LevelConfigData> GetRawData (){

		// The bundled copy is parsed first and its version is the default, so the method falls
		// back to it whenever the cached text is absent or fails to parse.
		LevelConfigFileData localLevelConfigData  = GetRawDataLocal();
		levelConfigVersion =  localLevelConfigData.Version;

		try{
			if(CanLoadFromCloud)
			{
				string cloudLevelText = ObscuredPrefs.GetString(PP_KEY, string.Empty);
			
				if(!string.IsNullOrEmpty(cloudLevelText))
				{
					LevelConfigFileData cloudLevelConfigData = ParseLevelConfig(cloudLevelText);

					WelrinorLog.Warn("Level Config Local: ["+localLevelConfigData.Version+"] Cloud: " + cloudLevelConfigData.Version);

					// Ties go to the bundled data, and the cached copy wins only with a strictly
					// higher version. For example, local 5 and cloud 6 picks the cloud data and
					// sets levelConfigVersion to 6.
					if(localLevelConfigData.Version >= cloudLevelConfigData.Version){
						return localLevelConfigData.Data;
					}
					else{
						levelConfigVersion = cloudLevelConfigData.Version;
						return cloudLevelConfigData.Data;
					}
				}
			}
		}catch(Exception e){
			// Any failure while reading or parsing the cached text is logged, and the bundled data
			// is returned below.
			WelrinorLog.Exception(e, this);
		}
		
		WelrinorLog.Info("- Reading level config data from local ---" + localLevelConfigData.Version);

		return localLevelConfigData.Data;
	}

	public static LevelConfigFileData ParseLevelConfig(string input){
		LevelConfigFileData data = new LevelConfigFileData();
		// Lines split on both CR and LF with empty entries dropped, so CRLF endings, LF endings
		// and blank lines all give one entry per real row.
		string[] temp = input.Split(new char[]{'\r','\n'}, StringSplitOptions.RemoveEmptyEntries);
		int shifter = 0;

		// A first line such as "version,3" is split on tab, space or comma, and its second token
		// becomes the version. Without such a line, Version keeps its initial value and only an
		// error is logged.
		if (temp.Length > 0  && temp [0].StartsWith ("version", StringComparison.OrdinalIgnoreCase)) {
			shifter++;
			string[] versionSpecifier = temp [0].Split (new char[]{ '\t', ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
			
			if (versionSpecifier.Length < 2) {
				WelrinorLog.Error ("Invalid Version: " + temp [0]);
			} else {
				try {
					data.Version = int.Parse (versionSpecifier [1]);
				} catch (Exception e) {
					WelrinorLog.Error ("Invalid Version: " + temp [0] + ":" + e.Message);
				}
			}		
		} else {
			WelrinorLog.Error ("No Version found in level csv");
		}

		// A header row starting with "Level" is skipped only when it is the second line. shifter
		// counts how many leading lines come before the data rows.
		if (temp.Length > 1 && temp [1].StartsWith ("Level", StringComparison.OrdinalIgnoreCase)) {
			shifter++; // REMOVE LABLE
		}
	
		for (int i = 0, n = temp.Length - shifter; i < n; i++) {
			string line = temp [i+shifter];
			// Empty tokens are not removed here, so two separators in a row create an empty token
			// and shift every later column index by one.
			string[] token = line.Split (new char[]{ '\t', ',', ' '});
			
			try {
				int level =  int.Parse(token[COL_LEVEL]);
				int star1 = int.Parse (token [COL_STAR1]);
				int star2 = int.Parse (token [COL_STAR2]);
				int star3 = int.Parse (token [COL_STAR3]);
				int avgWinBalls = int.Parse (token [COL_AVG_WINBALLS]);
				int diffScore = int.Parse (token [COL_DIFF_SCORE]);
				int birds = int.Parse (token [COL_BIRDS]);
				// The stored difficulty is average win balls plus difficulty score, so 12 and 3
				// give 15. A later row with the same level number overwrites the earlier one.
				data.Data[level] = new GlobalData.LevelConfigData (
					level,
					birds,
					avgWinBalls + diffScore,
					star1,
					star2,
					star3
				);
			} catch (Exception e) {
				// A row with too few tokens or a non-numeric field is logged and skipped, and the
				// remaining rows are still parsed.
				Debug.LogError("Invalid level config row: " + token.ToWelrinorString() + " : " + e.Message);
			}
		}
		return data;
	}

}
