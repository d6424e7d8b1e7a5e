/*
 * Tracks when each timed bonus event may next be shown. Events are stored in a lazily built array
 * indexed by the enum's integer value. Each event's next time is read from ObscuredPrefs when the
 * event is built, or set to the current time when the event has no key. ResetTime pushes that time
 * forward by the event's delay and saves it. CheckVisibility reports an event as visible once its
 * time has passed, and None always as visible.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

// Bonus events that can be triggered at certain time of the day.
public class TimelyEventsManager {

    // Player prefs keys.
    public class PlayerPrefsKeys {
        public const string LIFE_KEY = "LIFE_KEY";
    }

    // Refresh time
    public class RefreshTime {
        /// <summary>
        /// Delay in seconds that ResetTime adds for the life event.
        /// </summary>
        public const float LIFE_TIME = 1000;
    }

    // Bonus events.
    public enum BonusEvents {
        None,
        Life,
    }

    // Bonus event state maintainance.
    public class BonusEventState {
        public BonusEvents eventName;
        public ObscuredInt numCoins;
        public DateTime nextTime;
        public string key;
        public float refreshDelayInSeconds;

        public BonusEventState(BonusEvents eventName, ObscuredInt numCoins, string key, float refreshDelayInSeconds) {
            this.eventName = eventName;
            this.numCoins = numCoins;
            this.key = key;
            // A missing pref defaults to the current unbiased UTC time, so an event with no saved
            // time is visible at once.
            this.nextTime = key == null ? UnbiasedTime.Instance.UtcNow() : DateTime.Parse(ObscuredPrefs.GetString(key, UnbiasedTime.Instance.UtcNow().ToString()));
            this.refreshDelayInSeconds = refreshDelayInSeconds;
        }

    }

    private static BonusEventState[] bonusEventInfo =  null;

    // Bonus event info.
    public static BonusEventState[] BonusEventInfo {
        get {
            if (bonusEventInfo == null)
                Initilize();

            return bonusEventInfo;
        }
    }

    public static void Initilize() {
        // The entries must stay in BonusEvents order, because every lookup indexes this array by
        // the enum's integer value.
        bonusEventInfo =  new BonusEventState[]{
            new BonusEventState(BonusEvents.None, 0, null, 0),
            new BonusEventState(BonusEvents.Life, 1, PlayerPrefsKeys.LIFE_KEY, RefreshTime.LIFE_TIME)
        };
    }

    public static DateTime GetNextFireTime(BonusEvents bonusEventValue) {
        BonusEventState toReturn = BonusEventInfo[(int)bonusEventValue];

        return toReturn.nextTime;
    }

    public static bool CheckVisibility(BonusEvents bonusEventValue) {
        BonusEventState bonusState = BonusEventInfo[(int)bonusEventValue];

        if (bonusEventValue != BonusEvents.None && bonusState.nextTime > UnbiasedTime.Instance.UtcNow())
            return false;

        return true;
    }

    // Reset the next time
    public static void ResetTime(BonusEvents eventName) {
        ResetTime((int) eventName);
    }

    public static void ResetTime(int index) {
        // Reads the field directly rather than the property, so BonusEventInfo or Initilize must
        // have run first. For Life the next time is now plus 1000 seconds.
        bonusEventInfo[index].nextTime = UnbiasedTime.Instance.UtcNow().AddSeconds(bonusEventInfo[index].refreshDelayInSeconds);

        if (bonusEventInfo[index].key != null)
            ObscuredPrefs.SetString(bonusEventInfo[index].key, bonusEventInfo[index].nextTime.ToString());
    }
}
