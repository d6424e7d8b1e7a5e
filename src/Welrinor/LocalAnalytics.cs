using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using UnityEngine;

namespace Welrinor
{

	/// <summary>
	/// All LOCAL Analytics
	/// Connect to server analytics (e.g. Google Analytics)
	/// List: 
	/// 		Report Level
	/// </summary>
	public class LocalAnalytics : WelrinorSingleton<LocalAnalytics>
	{
		public class Data 
		{
			public Data()
			{
				NumUniqueDays = 0;
				SessionCount = 0;
				TotalPlayTimeMin = 0;
				TierValue = 0;
				NumTimesLevelPlayed = 0;
				LevelsConfigVersion = WelrinorSingleton<LevelsConfigDownloader>.HasInstance ? WelrinorSingleton<LevelsConfigDownloader>.Instance.levelConfigVersion : 0;
				NumCustomEvents = 0;
				InstallationDate = UnbiasedTime.Instance.UtcNow();
			}

			public long NumUniqueDays { set; get; }

			public long SessionCount { set; get; }

			public double TotalPlayTimeMin { set; get; }

			public long TierValue { set; get; }

			public DateTime InstallationDate { set; get; }

			public long MaxLevelPlayed { set; get; }

			public long NumTimesLevelPlayed { set; get; }

			public int LevelsConfigVersion { set; get; }

			public long NumCustomEvents { set; get; }

			public string ToJson(Formatting format = Formatting.None)
			{
				return WelrinorJsonConvert.SerializeObjectIgnoreNull(this, format);
			}
		}

		#region Members
		private Data data;

		private const string PP_KEY_DATA = "LocalAnalytics.Data";

		/// <summary>
		/// If difference between this and last session is less than 200 seconds, recognized as continued session
		/// </summary>
		public bool IsContinuedSession;

		//Pref key: Record of last time user has played
		private const string kLastSessionStart = "LocalAnalytics.LastSessionStart";

		/// <summary>
		/// Used to check if Continued Session
		/// </summary>
		private const string kLastSessionEnd = "LocalAnalytics.LastSessionEnd";
		private const float CONTINUED_SESSION_SEC = 200f; //3 minutes 20 sec
		private const string kFirstSessionTime = "LocalAnalytics.FirstSession";

		#endregion
		#region Members_show_directly_to_analytics_or_view
		private float startTime;
		private float origStartTime;
		private float origStartTimeExcludingBgTime;
		private DateTime lastSessionTimeStart;
		private DateTime lastSessionTimeClose;
		/// <summary>
		/// Time.realTimeSinceStartup
		/// </summary>
		private float exitTime;

		public static bool HasData
		{
			get
			{
				return WelrinorSingleton<LocalAnalytics>.HasInstance && WelrinorSingleton<LocalAnalytics>.Instance.data != null;
			}
		}
		public Data LocalData
		{
			get
			{
				if (data == null)
					Initialize();
				
				return data;
			}
		}
		#endregion
		#region Setter


		private DateTime GetNowTime()
		{
			return DateTime.UtcNow;
		}

		/// <summary>
		/// When a level has been played, call this method
		/// </summary>
		/// <param name="level">Level played.</param>
		public void ReportLevelPlay(int level)
		{
			LocalData.NumTimesLevelPlayed++;

			if (level > LocalData.MaxLevelPlayed)
			{
				LocalData.MaxLevelPlayed = ValidateLevel(level);
			}
		}


		public void RetrievedFromCloud(Data cloud)
		{

			// Use oldest player
			if (cloud != null && cloud.InstallationDate != DateTime.MinValue)
			{
				if (cloud.InstallationDate != default(DateTime) && cloud.InstallationDate < LocalData.InstallationDate)
				{
					WelrinorLog.Warn("Merging local analytics data : " + cloud.InstallationDate);
					LocalData.NumUniqueDays += cloud.NumUniqueDays;
					LocalData.SessionCount += cloud.SessionCount;
					LocalData.TotalPlayTimeMin += cloud.TotalPlayTimeMin;
					LocalData.TierValue += cloud.TierValue;
					LocalData.InstallationDate = cloud.InstallationDate;
					LocalData.MaxLevelPlayed = Math.Max(ValidateLevel(LocalData.MaxLevelPlayed), ValidateLevel(cloud.MaxLevelPlayed));
					LocalData.NumTimesLevelPlayed += cloud.NumTimesLevelPlayed;
					LocalData.NumCustomEvents += cloud.NumCustomEvents;
				}
			}
		}
		#endregion
		#region Initialization


		public void Initialize()
		{
			startTime = Time.time;
			origStartTime = Time.time;
			origStartTimeExcludingBgTime = Time.realtimeSinceStartup;

			// read from prefab
			if (ObscuredPrefs.HasKey(PP_KEY_DATA))
			{
				data = WelrinorJsonConvert.DeserializeObject<Data>(ObscuredPrefs.GetString(PP_KEY_DATA));
				data.MaxLevelPlayed = ValidateLevel(data.MaxLevelPlayed);
			}
			else
			{
				data = new Data();
				WelrinorPlayerPrefs.SetDate(kFirstSessionTime, GetNowTime());
			}

			WelrinorLog.Info("LocalAnalytics.Data InstallationDate = " + LocalData.InstallationDate.ToString());

			// Retriev last time date
			lastSessionTimeStart = WelrinorPlayerPrefs.GetDate(kLastSessionStart, DateTime.MinValue);
			lastSessionTimeClose = WelrinorPlayerPrefs.GetDate(kLastSessionEnd, lastSessionTimeStart);

			// Update last time date
			if (lastSessionTimeStart.DayOfYear != GetNowTime().DayOfYear || lastSessionTimeStart.Year != GetNowTime().Year)
			{
				LocalData.NumUniqueDays++;
			}

			WelrinorPlayerPrefs.SetDate(kLastSessionStart, GetNowTime());

			IsContinuedSession = false;
		}


		private void OnApplicationPause(bool pauseStatus)
		{
			base.OnApplicationPause(pauseStatus);

			if (pauseStatus)
			{
				exitTime = Time.realtimeSinceStartup;
			}
			else
			{
				startTime = Time.time;

				if(exitTime > 0)
				{
					origStartTimeExcludingBgTime += Time.realtimeSinceStartup - exitTime;
				}
				IsContinuedSession = GetNowTime().Subtract(WelrinorPlayerPrefs.GetDate(kLastSessionEnd, DateTime.MinValue)).TotalSeconds < CONTINUED_SESSION_SEC;             
			}

		}

		protected override void Save()
		{
			if (LocalData == null)
				return;

			// Retrieve current session time
			double usedTimeInMin = (Time.time - startTime) / 60f;

			if (!IsContinuedSession)
			{
				LocalData.SessionCount++;
			}

			LocalData.TotalPlayTimeMin += usedTimeInMin;

			WelrinorPlayerPrefs.SetDate(kLastSessionEnd, GetNowTime());
			// Save data to ppf
			ObscuredPrefs.SetString(PP_KEY_DATA, LocalData.ToJson(Formatting.None));
			WelrinorLog.Dbg(" Local Analytics successfully save prefabs");
		}

		private long ValidateLevel(long level)
		{
			if(level > 0 && level <= 4000)
			{
				return level;
			}
			else
			{
				return 0;
			}
		}

		public bool IsFirstSession()
		{
			return LocalData.SessionCount == 0;
		}

		public bool IsNewFreshUser(float maxTime = 100f)
		{
			return GetNowTime().Subtract(WelrinorPlayerPrefs.GetDate(kFirstSessionTime, DateTime.MinValue)).TotalSeconds < maxTime;
		}

		#endregion
		#region Getter


		public TimeSpan GetTimeSinceLastSession()
		{
			return GetNowTime().Subtract(lastSessionTimeStart);
		}

		public DateTime GetLastSessionCloseTime()
		{
			return lastSessionTimeClose;
		}

		public DateTime GetFirstSessionTime()
		{
			return WelrinorPlayerPrefs.GetDate(kFirstSessionTime, DateTime.MinValue);
		}

		public long GetNumTimesLevelPlayed()
		{
			return LocalData.NumTimesLevelPlayed;
		}

		public long GetNumCustomEvents()
		{
			return LocalData.NumCustomEvents;
		}

		/// <summary>
		/// Retrieves the app session count.
		/// </summary>
		/// <returns>The app session count.</returns>
		public long GetAppSessionCount()
		{
			return LocalData.SessionCount;
		}

		/// <summary>
		/// Gets the total time played in mins
		/// </summary>
		/// <returns>The total time played.</returns>
		public double GetTotalTimePlayed()
		{
			return LocalData.TotalPlayTimeMin;
		}

		/// <summary>
		/// Gets the number of unique days played
		/// </summary>
		/// <returns>The total days played.</returns>
		public double GetTotalDaysPlayed()
		{
			return LocalData.NumUniqueDays;
		}

		/// <summary>
		/// Gets the average session time.
		/// </summary>
		/// <returns>The average session time.</returns>
		public float GetAverageSessionTime()
		{
			return (float)(GetTotalTimePlayed() / Math.Max(1L, GetAppSessionCount()));
		}

		/// <summary>
		/// Gets the dollars in app purchase.
		/// </summary>
		/// <returns>The dollars in app purchase.</returns>
		public long GetDollarsInAppPurchase()
		{
			return LocalData.TierValue;
		}

		/// <summary>
		/// resumes from pause
		/// </summary>
		/// <returns></returns>
		public float GetSessionPlayTimeFromLastResumeInSeconds()
		{
			return Time.time - startTime;
		}

		/// <summary>
		/// Does not count the time in background
		/// </summary>
		/// <returns></returns>
		public float GetSessionPlayTimeInSeconds()
		{
			return Time.time - origStartTime;
		}

		public float GetSessionPlayTimeInRealtimeSeconds()
		{
			return Time.realtimeSinceStartup - origStartTimeExcludingBgTime;
		}
		#endregion
	}

}
