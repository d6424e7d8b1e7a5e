/*
 * Tracks the player's cloud user data and other games' data, caching both in ObscuredPrefs.
 * Initialize restores the cached copies. GetUserDataToUpload builds a fresh snapshot and returns
 * null when IsDitto finds it matches the last saved copy. LoadedMyDataFromCloud applies downloaded
 * data to local analytics, store data and level unlocks, then caches it as the last saved copy.
 */
using Welrinor;
using SA.Common.Pattern;
using System.Collections.Generic;
using UnityEngine;

namespace Welrinor.Dalmelix
{
    public class DalmelixUserDataManager : MonoBehaviour
	{
		private const string PP_KEY_LAST_SAVED_DATA = "DalmelixUserDataManager.LastSavedData";
		private const string PP_KEY_CROSS_DATA = "DalmelixUserDataManager.CrossData";

        [HideInInspector]
        private DalmelixUserData lastSavedData = null;

	    [HideInInspector]
		public List<DalmelixUserData> lastCrossData = null;

		public void Initialize()
		{
            lastSavedData = WelrinorJsonConvert.DeserializeObscuredPrefs<DalmelixUserData>(PP_KEY_LAST_SAVED_DATA);
            lastCrossData = WelrinorJsonConvert.DeserializeObscuredPrefs<List<DalmelixUserData>>(PP_KEY_CROSS_DATA);
        }

		public DalmelixUserData GetUserDataToUpload()
		{
			var data = new DalmelixUserData ();
			data.Initialize () ;

			// lastSavedData can still be null before any load or cache exists; IsDitto receives it
			// as it is.
			if (data.IsDitto(lastSavedData)) 
				return null ;

			return data ;
		}

		public void LoadedMyDataFromCloud(DalmelixUserData myData)
		{
			// myData itself must be non-null; only its fields are checked.
			if (myData.LocalAnalyticsData != null)
			{
				WelrinorSingleton<LocalAnalytics>.Instance.RetrievedFromCloud (myData.LocalAnalyticsData) ;
			}
			if (myData.GameStoreData != null)
			{
				GameStoreData.LoadedFromCloud (myData.GameStoreData) ;
			}
			// A MaxLevel of zero or less leaves level unlocks untouched.
			if(myData.MaxLevel > 0)
			{
				WelrinorSingleton<ScoreManager>.Instance.CheckLevelsAreUnlocked (myData.MaxLevel, false) ;
			}
			// Becomes the baseline for GetUserDataToUpload, so data just downloaded is not
			// uploaded back unchanged.
			lastSavedData = myData ;
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString(PP_KEY_LAST_SAVED_DATA, WelrinorJsonConvert.Serialize(lastSavedData, string.Empty));
		}

		public void LoadedCrossDataFromCloud(List<DalmelixUserData> crossGameData)
		{
			lastCrossData = crossGameData ;
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString(PP_KEY_CROSS_DATA, WelrinorJsonConvert.Serialize(lastCrossData, string.Empty));
        }
	}
}
