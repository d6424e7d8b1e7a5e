/*
 * Schedules local notifications on Android, on iOS, or through a generic controller elsewhere, and
 * logs which notification launched the app. Each message gets a numeric id from a persisted map
 * keyed by its title plus message. Initialize loads that map and the previously scheduled reminder
 * ids. No more than once per 15 minutes, it starts a coroutine that cancels those reminders and
 * rebuilds the miss-you and sale messages. Life-full and spin-wheel reminders use the same
 * Schedule path but are not tracked, so the rebuild leaves them alone.
 */
using System;
using System.Collections.Generic;
using Welrinor;
using SA.Common.Pattern;
using UnityEngine;

namespace Welrinor
{
    public class LocalNotifications : WelrinorSingleton<LocalNotifications>
    {
        public class NotificationMessage
        {
            public string Title;
            public string Message;
            public int PendingSeconds;
            public string UniqueId;
            public string IconName;

            public NotificationMessage()
            {

            }

            public NotificationMessage(string title, string message, int pendingSeconds)
            {
                this.Title = title;
                this.Message = message;
                this.PendingSeconds = pendingSeconds;
                // This key is how Schedule finds an earlier id for identical text. The two
                // parameterized constructors set it; the parameterless one leaves it unset.
                this.UniqueId = title + "||||" + message;
            }

            public NotificationMessage(string title, string message, int pendingSeconds, string iconName) : this(title, message, pendingSeconds)
            {
                this.IconName = iconName;
            }
        }

        /// <summary>
        /// When set, Schedule shortens delays to seconds, always adds the emoji title on Android
        /// and always sets an iOS badge.
        /// </summary>
        public bool isTest = false;
        public const float NOTIF_DELAY = 5; // start generating after a few seconds.
        const string PP_KEY_NOTIFICATION_ID_MAP = "PP_KEY_NOTIFICATION_ID_MAP";
        Dictionary<string, int> notificationIdMap;
        private string heartEmoji = "💙";
        private string sparklingHeartEmoji = "💖";
        private string spinWheelEmoji = "🎡"; // other options Bento Box, Rod(Fishing), Drum, Pager
        private string jokerEmoji = "🃏"; // other options Bento box, dice, rolling dice, booster
        /// <summary>
        /// Decorations picked at random for Android titles when Schedule is allowed to add an
        /// emoji.
        /// </summary>
        string[] emoji = new string[] { "🔵","🔴", "❤\uFE0F", "🎉", "😋", "💍", "💌"};

        private const string PP_KEY_NEXT_ID = "PP_KEY_NEXT_ID";
        const string PP_KEY_SCHEDULED_IDS = "PP_KEY_SCHEDULED_IDS";

        /// <summary>
        /// Hours after scheduling for each miss-you message, paired by index with the texts from
        /// Communicator. For example, 25 hours becomes 90000 seconds.
        /// </summary>
        int[] HOUR_GAP = new int[] { 25, 48, 120, 350 };
        // sales are notified in shorter notification HOUR_GAP's. 
        public int[] SALE_HOUR_GAP = new int[] { 23, 72 };

        /// <summary>
        /// Starts at MinValue so the first Initialize always passes the 15-minute check.
        /// </summary>
        DateTime lastInitTime = DateTime.MinValue;
        /// <summary>
        /// Ids of the miss-you and sale notifications scheduled by the last rebuild. They are
        /// persisted so the next run can cancel them.
        /// </summary>
        List<int> scheduledIds;
        public void Initialize()
        {
            // Runs on every call, so each Initialize checks again which notification opened the
            // app.
            CheckOpenNotificationId();

            if (System.DateTime.UtcNow.Subtract(lastInitTime).TotalMinutes > 15) // Crashes a lot with startup, schedulings
            {
                lastInitTime = System.DateTime.UtcNow;
                StartCoroutine(StartScheduling());
            }

            // Clears the iOS app badge that Schedule may set.
            IOSNativeUtility.SetApplicationBagesNumber(0);
            
            if (notificationIdMap == null)
            {
                // The id map and the last run's miss-you and sale ids are loaded only once; Schedule
                // reads the map, so Initialize must run before anything is scheduled.
                notificationIdMap = WelrinorJsonConvert.DeserializePlayerPrefs<Dictionary<string, int>>(PP_KEY_NOTIFICATION_ID_MAP, new Dictionary<string, int>());
                scheduledIds = WelrinorJsonConvert.DeserializePlayerPrefs<List<int>>(PP_KEY_SCHEDULED_IDS, new List<int>());
            }
        }

        protected override void RefreshPause()
        {
            // Each RefreshPause re-runs Initialize. The 15-minute guard keeps quick repeated calls
            // from rebuilding the reminders each time.
            base.RefreshPause();
            Initialize();        
        }

        protected override void Save()
        {
            base.Save();
            // Skipped until Initialize has loaded the map, so an early save cannot replace the
            // stored data with nulls.
            if (notificationIdMap != null)
            {
                PlayerPrefs.SetString(PP_KEY_NOTIFICATION_ID_MAP, WelrinorJsonConvert.Serialize(this.notificationIdMap));
                PlayerPrefs.SetString(PP_KEY_SCHEDULED_IDS, WelrinorJsonConvert.Serialize(this.scheduledIds));
            }
        }

        public int ScheduleFullLife(int timeToFull)
        {
            NotificationMessage notifMsg = new NotificationMessage(
                TextStrings.Get(Google2u.Localization.rowIds.ID_LIFE_FULL),
                TextStrings.Get(Google2u.Localization.rowIds.ID_LIFE_FULL_NOTIFICATION),
                timeToFull,
                "life"
            );
            if (Application.platform == RuntimePlatform.Android)
            {
                notifMsg.Title = sparklingHeartEmoji + " " + notifMsg.Title + " " + sparklingHeartEmoji;
                String hearts = String.Empty;
                // Android only: one heart per life, up to 11, so a cap of 5 gives five hearts. The
                // hearts go before or after the message at random.
                for (int i = 0; i < Math.Min(11, ItemManager.CapOfLife); ++i)
                {
                    hearts += heartEmoji;
                }            
                if(WelrinorRandom.getRandomBool())
                {
                    notifMsg.Message = hearts + " " + notifMsg.Message;
                }
                else
                {
                    notifMsg.Message = notifMsg.Message + " " + hearts;
                }
            }
            // Passing false stops Schedule from adding a second random emoji, since the title
            // already has hearts. The returned id is not added to scheduledIds.
            return Schedule(notifMsg, false);
        }

        public int ScheduleSpinWheel(int timeToFull)
        {
            NotificationMessage notifMsg = new NotificationMessage(
                TextStrings.Get(Google2u.Localization.rowIds.ID_SPIN_WHEEL_READY),
                TextStrings.Get(Google2u.Localization.rowIds.ID_SPIN_WHEEL_NOTIFICATION),
                timeToFull,
                "spinwheel"
            );
            if (Application.platform == RuntimePlatform.Android)
            {
                notifMsg.Title = spinWheelEmoji + " " + notifMsg.Title + " " + spinWheelEmoji;
                notifMsg.Message = notifMsg.Message + " " + jokerEmoji;
            }
            // Like the life reminder, this one gets no extra emoji and is not tracked for the
            // rebuild.
            return Schedule(notifMsg, false);
        }

        System.Collections.IEnumerator StartScheduling()
        {
            // Waits before touching notifications, then cancels the miss-you and sale reminders it
            // made before, so they are rebuilt on each run; ItemManager's life and spin reminders stay.
            yield return new WaitForSeconds(10f);

            // By the end of the 10-second wait, Initialize has loaded scheduledIds; it does that
            // only after starting this coroutine.
            scheduledIds.ForEach(UM_NotificationController.Instance.CancelLocalNotification);
            scheduledIds.Clear();

            if (WelrinorSetting.Instance.userSetting.notificationOn)
            {
                // The two schedulers run side by side, and the 2.5-second offset interleaves their
                // 5-second steps.
                StartCoroutine(ScheduleMissYouNotifications(HOUR_GAP));
                yield return new WaitForSeconds(2.5f);
                // GetFutureSales also saves these sales, so SaleManager restores them on a later
                // run.
                StartCoroutine(ScheduleSaleNotifications(SaleManager.Instance.GetFutureSales(SALE_HOUR_GAP)));
            }
        }

        System.Collections.IEnumerator ScheduleSaleNotifications(List<DailySale.SaleInfo> saleList)
        {
            foreach (DailySale.SaleInfo sale in saleList)
            {
                yield return new WaitForSeconds(LocalNotifications.NOTIF_DELAY);
                // Sales with type NONE or a value of zero or less are skipped.
                if (sale.IsValid())
                {
                    // Seconds until the sale starts; for example, a sale 23 hours away gives
                    // 82800.
                    int seconds = (int)sale.start.Subtract(DateTime.UtcNow).TotalSeconds;
                    scheduledIds.Add(Schedule(new NotificationMessage(sale.NotificationTitle(), sale.NotificationMessage(), seconds, "currency")));
                }
            }
        }


        System.Collections.IEnumerator ScheduleMissYouNotifications(int[] pendingHours)
        {
            string[] missNotifyArr = Communicator.GetMissYouNotificationText();
            // Only as many messages as both arrays allow are scheduled. After the error, the extra
            // gaps are dropped.
            if (missNotifyArr.Length < pendingHours.Length)
            {
                WelrinorLog.Error("Please add more messages to GetMissYouNotificationText");
            }
            for (int i = 0; i < Math.Min(pendingHours.Length, missNotifyArr.Length); ++i)
            {
                yield return new WaitForSeconds(LocalNotifications.NOTIF_DELAY);
                // Hours are converted to seconds here, and Schedule's default lets an emoji be
                // added.
                scheduledIds.Add(Schedule(new NotificationMessage("Beach Pop", missNotifyArr[i], pendingHours[i] * 3600)));
            }
        }

        //Sets the notification and gets the next id(return it)
        int GetNextId()
        {
            // Ids start at 1, and the counter is saved before returning: the first call returns 1
            // and stores 2.
            int nextId = PlayerPrefs.GetInt(PP_KEY_NEXT_ID, 1);
            PlayerPrefs.SetInt(PP_KEY_NEXT_ID, nextId + 1);
            return nextId;
        }

        int Schedule(NotificationMessage notif, bool canAddEmoji = true, int? androidNotifId = null)
        {
            if (isTest)
            {
                // Test mode reads hours as seconds: 90000 seconds (25 hours) becomes 25 seconds,
                // and anything under 10 becomes 10.
                notif.PendingSeconds /= 3600;
                notif.PendingSeconds = Math.Max(notif.PendingSeconds, 10);
                UnityEngine.Debug.Log("--Testing local notifications: " + notif.PendingSeconds + " : " + notif.Title + " , " + notif.Message);
            }

            // A zero delay is logged but still scheduled.
            if (notif.PendingSeconds == 0)
            {
                WelrinorLog.Error("[" + notif.PendingSeconds + "] : " + notif.Title + " , " + notif.Message);
            }

            // Identical title and message text reuse the stored id; new text takes the next
            // counter value. The map records the id either way.
            int notificationId = notificationIdMap.ContainsKey(notif.UniqueId) ? notificationIdMap[notif.UniqueId] : GetNextId();
            notificationIdMap[notif.UniqueId] = notificationId;

            if (Application.platform == RuntimePlatform.Android)
            {
                // On Android, when allowed, the title is wrapped in one random emoji three times
                // in four, or always in test mode.
                if (canAddEmoji && (isTest || WelrinorRandom.getRandomWeightageBool(75)))
                {
                    string emojiString = WelrinorRandom.pickRandom(emoji);
                    notif.Title = emojiString + "  " + notif.Title + "  " + emojiString;
                }
                AndroidNotificationBuilder newNotif = new AndroidNotificationBuilder(notificationId, notif.Title, notif.Message, notif.PendingSeconds);
                //add big notif art
                //non celebration messages have 70% to be gameicon(sandcastle), else Puff
                if (string.IsNullOrEmpty(notif.IconName))
                    notif.IconName = WelrinorRandom.getRandomWeightageBool(70) ? "gameicon" : "puffy";
                newNotif.SetLargeIcon(notif.IconName);

                // The mapped id goes into the builder, but the method returns whatever id the
                // Android manager reports.
                return AndroidNotificationManager.Instance.ScheduleLocalNotification(newNotif);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                //% is being used for tokenizing text.
                notif.Message = notif.Message.Replace("%", "%%");
                // The fire time is the local current time plus the delay. The notification carries
                // the mapped id, which is what gets returned.
                var notification = new ISN_LocalNotification(notificationId, DateTime.Now.AddSeconds(notif.PendingSeconds), notif.Message, true);
                if (isTest || WelrinorRandom.getRandomWeightageBool(20))
                {
                    // One time in five, or always in test mode, a badge of 1 or 2 is set; Range
                    // excludes its integer upper bound.
                    notification.SetBadgesNumber(UnityEngine.Random.Range(1, 3));
                }
                notification.Schedule();
                return notification.Id;
            }
            else
            {
                // On other platforms the generic controller picks the id itself, so the mapped id
                // goes unused.
                return UM_NotificationController.Instance.ScheduleLocalNotification(notif.Title, notif.Message, notif.PendingSeconds);
            }
        }

        void CheckOpenNotificationId()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // Removing before adding keeps a single handler. The launch id arrives later
                // through the event.
                AndroidNotificationManager.Instance.OnNotificationIdLoaded -= OnAndroidNotificationIdLoaded;
                AndroidNotificationManager.Instance.OnNotificationIdLoaded += OnAndroidNotificationIdLoaded;
                AndroidNotificationManager.Instance.LocadAppLaunchNotificationId();

            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                OnIosNotificationLoaded();
            }
        }

        private void OnAndroidNotificationIdLoaded(int id)
        {
            WelrinorLog.Info("Opened android application from notification ID: " + id);
            // One-shot: the handler removes itself before doing anything else.
            AndroidNotificationManager.Instance.OnNotificationIdLoaded -= OnAndroidNotificationIdLoaded;
            // -1 is treated as no launching notification.
            if (id != -1)
            {
                // The launching id is matched against the loaded pending notifications. The first
                // match is sent to analytics with its title and message.
                List<LocalNotificationTemplate> pendingNotifications = AndroidNotificationManager.Instance.LoadPendingNotifications(true);
                foreach (LocalNotificationTemplate template in pendingNotifications)
                {
                    if (template.id == id)
                    {
                        WelrinorLog.Info("Opened android application from notification : " + template.message + " , " + template.title);
                        WelrinorGoogleAnalytics.Client.SendEventHit("Notifications", template.title, template.message);
                        break;
                    }
                }
            }
        }

        private void OnIosNotificationLoaded()
        {
            ISN_LocalNotificationsController.Instance.FetchLaunchNotification();
            if (ISN_LocalNotificationsController.Instance.LaunchNotification != null)
            {
                ISN_LocalNotification notification = ISN_LocalNotificationsController.Instance.LaunchNotification;
                //% is being used for tokenizing text.
                string msg = notification.Message.Replace("%%", "%");
                WelrinorLog.Info("Opened ios application from notification: " + msg);
                WelrinorGoogleAnalytics.Client.SendEventHit("Notifications", "Beach Pop", msg);
            }
            else
            {
                WelrinorLog.Info("Opened ios application without any notification");
            }
        }
    }
}
