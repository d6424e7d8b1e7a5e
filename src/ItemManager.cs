/*
 * Keeps the player's lives, gems and spins as static counters persisted through ObscuredPrefs,
 * plus an infinite-life deadline. Initialize must run first: it registers the life refill timer
 * event and loads the life cap. If any counter key is missing, it seeds zero gems, zero spins and
 * a full set of lives, then reads everything back. Every change goes through a Save method that
 * clamps negatives to zero, stores the value and fires the matching static action. Life changes
 * also reschedule the full-life local notification.
 */
using UnityEngine;
using System;
using Welrinor;
using Google2u;
using CodeStage.AntiCheat.ObscuredTypes;

public class ItemManager : WelrinorSingleton<ItemManager>
{

    /// <summary>
    /// Empty default delegates let the Save methods invoke these without null checks when nobody
    /// listens.
    /// </summary>
    public static System.Action LifeChanged = () => { };
    public static System.Action GemsChanged = () => { };
    public static System.Action SpinsChanged = () => { };

    public static int CapOfLife = 5;
    public const int MAX_INFINITE_LIFE_HOURS = 100;
    public static int Lifes;
    public static int Gems;
    public static int Spins;
    public const string EVENT_LIFE_TIMER = "ItemManager.EVENT_LIFE_TIMER";
    /// <summary>
    /// One life refill period, in seconds (16 minutes).
    /// </summary>
    const float LIFE_TIMER_SEC = 960f;

    const string PP_KEY_CAP_OF_LIFE = "CapOfLife";
    const string PP_KEY_LIFES = "Lifes";
    const string PP_KEY_GEMS = "Gems";
    const string PP_KEY_SPINS = "Spins";
    const string InfiniteLifeKey = "InfiniteLifeKey";

    int? lifeNotificationId;
    int? spinNotificationId;


    /// <summary>
    /// DateTime.MinValue is earlier than any current time, so it reads as no infinite life.
    /// </summary>
    DateTime infiniteLifeTill = DateTime.MinValue;

    /// <summary>
    /// Local time at which the last scheduled full-life notification fires, used to avoid
    /// rescheduling an equivalent one.
    /// </summary>
    DateTime lastFullTime = DateTime.MinValue;

    #region Initialization

    public DateTime UtcNow
    {
        get
        {
            return UnbiasedTime.Instance.UtcNow();
        }
    }

    public void Initialize()
    {
        WelrinorEventManager.Instance.RegisterEvent(EVENT_LIFE_TIMER, 0, LIFE_TIMER_SEC);
        CapOfLife = ObscuredPrefs.GetInt(PP_KEY_CAP_OF_LIFE, 5);

        // If any of the three keys is missing, all three are rewritten together, so a partial save
        // starts over with full lives.
        if (!ObscuredPrefs.HasKey(PP_KEY_GEMS)
            || !ObscuredPrefs.HasKey(PP_KEY_LIFES)
            || !ObscuredPrefs.HasKey(PP_KEY_SPINS))
        {
            Gems = 0;
            Spins = 0;
            Lifes = CapOfLife;     //always start with full live
            SaveGems();
            SaveLife();
            SaveSpins();
        }

        Gems = ObscuredPrefs.GetInt(PP_KEY_GEMS);
        Lifes = ObscuredPrefs.GetInt(PP_KEY_LIFES);
        Spins = ObscuredPrefs.GetInt(PP_KEY_SPINS);
        infiniteLifeTill = WelrinorObscuredPrefs.GetDate(InfiniteLifeKey);
    }
    #endregion


    #region Spins
    public void AddSpin(int count = 1, bool resetNotification = true)
    {
        WelrinorLog.Warn("Adding Spin: " + count);

        // A player holds at most one batch of spins: any add while Spins is above zero is
        // rejected, whatever count is passed.
        if (Spins > 0)
        {
            WelrinorLog.Warn(" Rejecting spin: I already have spin and you are adding again");
            return;
        }


        Spins += count;
        SaveSpins();
        WelrinorSingletonSafe<BaseManager>.Instance.CreatePlayAudioObject(WelrinorSingletonSafe<BaseManager>.Instance.sfxReward.fullLife);
        if (resetNotification)
        {
            ScheduleSpinWheelNotification();
        }
    }

    public void SpendSpin(int count)
    {
        if (Spins >= count)
        {
            Spins -= count;
            SaveSpins();
        }
        else
        {
            WelrinorLog.Error("Cannot spend spins. Spending " + count + " spins out of " + Spins);
        }
    }
    #endregion

    #region Gems

    public void AddGems(int count, ReasonLabel reasonLabel)
    {
        WelrinorLog.Warn("Adding Gems: " + count + " Reason: " + reasonLabel);

        //Report to GA

		WelrinorGoogleAnalytics.Client.SendEventHit(PP_KEY_GEMS, "Added", reasonLabel.ToString(), count);

        Gems += count;
        WelrinorSingletonSafe<BaseManager>.Instance.CreatePlayAudioObject(WelrinorSingletonSafe<BaseManager>.Instance.sfxReward.coinAdded);
        SaveGems();
        WelrinorSingleton<GameServiceManager>.Instance.ReportRich(Gems);
        // We do 1.5 here, because fly object takes 1 second.
        LeanTween.delayedCall(1.5f, () =>
        {
            WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.GetFmt(Localization.rowIds.ID_ADDED_GOLD, count), 2.5f);
        }
        ).setUseEstimatedTime(true);

    }

    public bool TrySpendGems(int count, ReasonLabel reasonLabel)
    {
        return TrySpendGems(count, reasonLabel.ToString());
    }

    public bool TrySpendGems(int count, string reasonLabel)
    {
        if (Gems >= count)
        {
            WelrinorGoogleAnalytics.Client.SendEventHit(PP_KEY_GEMS, "Spend", reasonLabel.ToString(), count);
            Gems -= count;
            SaveGems();
            return true;
        }
        return false;
    }


    #endregion

    #region Life




    public bool HasInfiniteLife
    {
        get
        {
            return infiniteLifeTill > UtcNow;
        }
    }

    public void SetInfinite(float minutes)
    {

        // Extends from the later of the current deadline and now, so expired time is never
        // counted.
        if (infiniteLifeTill < UtcNow)
        {
            infiniteLifeTill = UtcNow;
        }

        infiniteLifeTill = infiniteLifeTill.AddMinutes(minutes);

        // Caps the deadline at 100 hours ahead. For example, 30 hours left plus 6000 minutes gives
        // 130 hours, clamped to 100.
        if (infiniteLifeTill > UtcNow.AddHours(MAX_INFINITE_LIFE_HOURS))
        {
            infiniteLifeTill = UtcNow.AddHours(MAX_INFINITE_LIFE_HOURS);
        }

        FullLife();
        WelrinorObscuredPrefs.SetDate(InfiniteLifeKey, infiniteLifeTill);
    }

    public TimeSpan GetInfiniteTimeRemaining()
    {
        // Negative once infinite life has expired.
        return infiniteLifeTill - UtcNow;
    }

    public void AddLife(int num = 1, bool resetTimer = false, bool toast = false)
    {
        WelrinorLog.Warn("Adding life : " + num);

        Lifes += num;
        // Clamped to the cap, so adding 3 lives at 4 of 5 gives 5.
        if (Lifes > ItemManager.CapOfLife)
        {
            Lifes = CapOfLife;
        }

        if (resetTimer)
        {
            // Restarts the refill countdown at a full 960 seconds.
            WelrinorEventManager.Instance.ResetRegisterEvent(EVENT_LIFE_TIMER, LIFE_TIMER_SEC);
        }

        if (toast)
        {
            // We do 1.5 here, because fly object takes 1 second.
            LeanTween.delayedCall(1.5f, () =>
            {
                WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.GetFmt(Localization.rowIds.ID_ADDED_LIFE, num), 2f);
            }
            ).setUseEstimatedTime(true);
        }

        SaveLife();
        SetLifeFullNotification();
    }

    public void IncrementCapOfLife(int count, bool showToast = false)
    {
        // The toast appears only if a toast instance already exists. The new cap is stored at
        // once, but Lifes itself is not raised.
        if (showToast && WelrinorSingletonSafe<WelrinorToast>.HasInstance)
        {
            WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.GetFmt(Localization.rowIds.ID_ADDED_LIFE, count), 4f);
        }

        ItemManager.CapOfLife += count;
        ObscuredPrefs.SetInt(PP_KEY_CAP_OF_LIFE, ItemManager.CapOfLife);
    }

    public void FullLife()
    {
        WelrinorSingletonSafe<BaseManager>.Instance.CreatePlayAudioObject(WelrinorSingletonSafe<BaseManager>.Instance.sfxReward.fullLife);
        Lifes = CapOfLife;
        SaveLife();
        SetLifeFullNotification();
    }

    public int GetLife()
    {
        // Brings a count above the cap back down and persists it before returning.
        if (Lifes > CapOfLife)
        {
            Lifes = CapOfLife;
            SaveLife();
        }
        return Lifes;
    }



    public bool IsLifeFull()

    {
        return Lifes == CapOfLife;
    }


    public void SpendLife(int count)
    {

        // While infinite life is active, nothing is deducted.
        if (HasInfiniteLife)
        {
            return;
        }

        if (Lifes >= count)
        {
            // The refill timer restarts only when spending from a full count. Below the cap it is
            // already running, and restarting it would lose the progress made.
            if (Lifes == CapOfLife)
            {
                //start timer if the current life is max life
                WelrinorEventManager.Instance.ResetRegisterEvent(EVENT_LIFE_TIMER, LIFE_TIMER_SEC);
            }

            Lifes -= count;
            SaveLife();
            SetLifeFullNotification();

        }
        else
        {
            WelrinorLog.Error("Cannot spend life,no life");
        }
    }

    /// <summary>
    /// Extends the singleton base save so that all three counters are also persisted.
    /// </summary>
    protected override void Save()
    {
        base.Save();
        SaveLife();
        SaveGems();
        SaveSpins();
    }

    void SaveGems()
    {
        if (Gems < 0)
        {
            Gems = 0;
        }
        ObscuredPrefs.SetInt(PP_KEY_GEMS, Gems);
        PlayerPrefs.Save();
        GemsChanged();
    }

    void SaveLife()
    {
        if (Lifes < 0)
        {
            Lifes = 0;
        }
        ObscuredPrefs.SetInt(PP_KEY_LIFES, Lifes);
        LifeChanged();
    }

    void SaveSpins()
    {
        if (Spins < 0)
        {
            Spins = 0;
        }
        ObscuredPrefs.SetInt(PP_KEY_SPINS, Spins);
        SpinsChanged();
    }
    #endregion



    /// <summary>
    /// Time left on the current refill timer plus one full period for each further missing life.
    /// For example, at 2 of 5 lives with 300 s left: 300 + (5 - 2 - 1) * 960 = 2220 s.
    /// </summary>
    public TimeSpan GetTimeToFullLife()
    {
        if (IsLifeFull())
        {
            return new TimeSpan();
        }

        double diffSecAdd = 0;

        if (Lifes < CapOfLife)
        {
            diffSecAdd = ((CapOfLife - Lifes - 1) * LIFE_TIMER_SEC);
        }

        return WelrinorEventManager.Instance.GetTimeRemaining(EVENT_LIFE_TIMER).Add
                    (
                        TimeSpan.FromSeconds(diffSecAdd)
                    );

    }



    #region notification
    void SetLifeFullNotification()
    {
        // At 3 or more lives no full-life notification is wanted, so any scheduled one is
        // cancelled.
        if (Lifes >= 3)
        {
            CancelLifeNotification();
            return;
        }

        // The value is in seconds: missing lives times 960. For example, 2 of 5 lives gives 2880.
        double minute = (CapOfLife - Lifes) * LIFE_TIMER_SEC;
        // Seconds from now until the previously scheduled fire time. If the new delay is within 30
        // seconds of it, the existing notification is kept.
        double difference = lastFullTime.Subtract(DateTime.Now).TotalSeconds;

        if (Math.Abs(minute - difference) < 30)
        {
            // Do not schedule notification if already scheduled.
            return;
        }

        CancelLifeNotification();

        lastFullTime = DateTime.Now.AddSeconds(minute);

        if (WelrinorSetting.HasInstance && LocalNotifications.HasInstance && WelrinorSetting.Instance.userSetting.notificationOn && WelrinorSetting.Instance.userSetting.lifeNotificationOn)
        {
            // The delay is passed as seconds truncated to an int.
            lifeNotificationId = LocalNotifications.Instance.ScheduleFullLife((int)minute);
        }
    }

    void CancelLifeNotification()
    {
        if (lifeNotificationId.HasValue && UM_NotificationController.HasInstance)
        {
            UM_NotificationController.Instance.CancelLocalNotification(lifeNotificationId.Value);
        }
    }

    void ScheduleSpinWheelNotification()
    {
        double minTime = WelrinorEventManager.Instance.GetTimeRemaining("SpinWheelEvent").TotalSeconds;
        // Delay to schedule this notification if left time is less than 1 min.
        if (minTime < 60)
        {
            return;
        }

        // Any earlier spin notification is cancelled before a new one is scheduled.
        if (spinNotificationId != null)
        {
            UM_NotificationController.Instance.CancelLocalNotification(spinNotificationId.Value);
        }

        if (WelrinorSetting.HasInstance && LocalNotifications.HasInstance && WelrinorSetting.Instance.userSetting.notificationOn && WelrinorSetting.Instance.userSetting.spinNotificationOn)
        {
            spinNotificationId = LocalNotifications.Instance.ScheduleSpinWheel((int)minTime);
        }
    }


    #endregion notification


}
