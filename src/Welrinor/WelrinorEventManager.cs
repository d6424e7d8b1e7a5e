using Newtonsoft.Json;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

namespace Welrinor
{
    /// <summary>
    /// Use to check whether an action should be executed for an event
    /// </summary>
    public class WelrinorEventManager : WelrinorSingleton<WelrinorEventManager>
    {
        private const string PP_KEY = "PPKey";
        private Dictionary<string, EventInfo> eventDict = new Dictionary<string, EventInfo>();

        public void Initialize()
        {
            ReadLocal();
        }

        public void RegisterEventHours(string eventName, float initialTimeInHours, float timeInHours)
        {
            RegisterEvent(eventName, 60 * 60 * initialTimeInHours, 60 * 60 * timeInHours);
        }

        public void RegisterEvent(string eventName, float initialTimeInSeconds, float timeInSeconds)
        {
            if (!eventDict.ContainsKey(eventName))
            {
                eventDict.Add(eventName, new EventInfo(initialTimeInSeconds, timeInSeconds));
            }
        }
        /// <summary>
        /// Use to check if event is now time for event. Return defaultVal if not registered
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="defaultVal"></param>
        public bool IsReady(string eventName, bool defaultVal = false)
        {
            if (Validate(eventName))
            {
                return eventDict[eventName].nextHit <= GetNow();
            }
            return defaultVal;
        }

        /// <summary>
        /// # of times the event hits / is overdue. Returns 0 if event is not ready
        /// </summary>
        public int GetReadyCount(string eventName, int defaultVal = 0)
        {
            if (IsReady(eventName))
            {
                var diff = this.GetNow().Subtract(eventDict[eventName].nextHit);
                double times = diff.TotalSeconds / eventDict[eventName].lifeTime;
                return 1 + (int)times;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Call when  event needs to repeat
        /// </summary>
        /// <param name="eventName"></param>
        public void ResetEvent(string eventName)
        {
            if (Validate(eventName))
            {
                eventDict[eventName].nextHit = this.GetNow().AddSeconds(eventDict[eventName].lifeTime);
            }
            else
            {
                WelrinorLog.Error("Please register event first: " + eventName);
            }
        }

        /// <summary>
        /// Call when event needs to repeat NOW
        /// </summary>
        public void NowEvent(string eventName)
        {
            if (Validate(eventName))
            {
                eventDict[eventName].nextHit = this.GetNow();
            }
            else
            {
                WelrinorLog.Info("Please register event first: " + eventName);
            }
        }

        /// <summary>
        /// Prevent exceptions in case Reset is called at an unregistered bhaviour
        /// </summary>
        /// <param name="eventName"></param>
        public void ResetRegisterEventHours(string eventName, float lifeTimeHours)
        {
            ResetRegisterEvent(eventName, 60 * 60 * lifeTimeHours);
        }

        public void ResetRegisterEvent(string eventName, float lifeTimeSeconds)
        {
            if (!Validate(eventName))
            {
                RegisterEvent(eventName, lifeTimeSeconds, lifeTimeSeconds);
            }
            ResetEvent(eventName);
        }

        /// <summary>
        /// For countdown UIs (like the one for popup dialogue) -- possibly invalid result if event is not in queue
        /// </summary>
        public System.TimeSpan GetTimeRemaining(string eventName)
        {
            if (Validate(eventName))
            {
                var diff = eventDict[eventName].nextHit.Subtract(GetNow());
                // prevent game hang by resentting : sometime phone turned into sleep mode (a longer initial delay is kept)
                if (diff.TotalSeconds > System.Math.Max(eventDict[eventName].lifeTime, eventDict[eventName].initialTime))
                {
                    ResetEvent(eventName);
                    return GetTimeRemaining(eventName);
                }
                return diff;
            }
            else
            {
                WelrinorLog.Info("Please register event first: " + eventName);
                return new System.TimeSpan(0);
            }
        }

        private bool Validate(string eventName)
        {
            return eventDict.ContainsKey(eventName);
        }

        /// <summary>
        /// Better  than DateTime.Now since it gives UTC (different time zone)
        /// </summary>
        private System.DateTime GetNow()
        {
            return UnbiasedTime.Instance.UtcNow();
        }

        #region Local Save
        private void SaveLocal()
        {
            ObscuredPrefs.SetString(PP_KEY, Newtonsoft.Json.JsonConvert.SerializeObject(eventDict));
        }
        private void ReadLocal()
        {
            // factory reset
            if (!ObscuredPrefs.HasKey(PP_KEY))
            {
                this.eventDict = new Dictionary<string, EventInfo>();
                this.SaveLocal();
            }

            eventDict = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, EventInfo>>(ObscuredPrefs.GetString(PP_KEY));
        }


        protected override void Save()
        {
            base.Save();
            SaveLocal();
        }
        #endregion
    }
}
