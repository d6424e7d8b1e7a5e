/*
 * Times a repeating local gift: nextHit is the Time.time at which it becomes available, and each
 * Reset schedules the next wait from AppConfig by index. Save stores both the remaining seconds
 * and an absolute due date. Initialize reads them back, marking the gift ready if the saved
 * remainder was negative and otherwise restoring the countdown from the date.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Welrinor;
using UnityEngine;

public class PlayGiftManager : WelrinorSingleton<PlayGiftManager>
{
    public float nextHit;
    int sessionHitIndex=0;
    const string PP_KEY = "PlayGiftManager.NextLocalGift";
    const string PP_KEY_SECOND = "PlayGiftManager.RemainingSeconds";

    public void Initialize()
    {
        sessionHitIndex=0;
        if(ObscuredPrefs.HasKey(PP_KEY_SECOND))
        {
            int remaningSeconds = ObscuredPrefs.GetInt(PP_KEY_SECOND);
            if(remaningSeconds < 0)
            {
                MarkReady();
            }else{
                SetSessionHit();
            }
        }else{
            SetSessionHit();
        }
    }

    public float GetRemainingSeconds()
    {
        return nextHit - Time.time;
    }

    public string GetRemainingTimeString(string readyText = null)
    {
        int remainingSeconds = (int)GetRemainingSeconds();
        if(remainingSeconds <= 0 && readyText != null) {
            return readyText;
        }
        return new TimeSpan(0, 0, remainingSeconds).ToWelrinorString();
    }

    public void Reset()
    {
        // Uses the current index and then advances it, so successive gifts take successive
        // configured waits.
        nextHit = Time.time + AppConfig.GetLocalGiftTime(sessionHitIndex++);
    }

    public bool IsAvailable()
    {
        return Time.time > nextHit;
    }

    public void MarkReady()
    {
        // Only pulls nextHit forward; an already available gift keeps its earlier time.
        if(!IsAvailable())
        {
            nextHit = Time.time;
        }
    }

    void SetSessionHit()
    {
        if(WelrinorObscuredPrefs.HasKey(PP_KEY))
        {
            // Seconds until the saved due date by wall clock, so time while the app was closed
            // counts.
            int timeLeft = (int)WelrinorObscuredPrefs.GetDate(PP_KEY).Subtract(System.DateTime.Now).TotalSeconds;
            if(timeLeft > 0)
            {
                int i=0;
                // Finds the first configured wait longer than the remaining time: with waits 60,
                // 300 and 900 and 200 s left, i stops at 1, so sessionHitIndex becomes 2. If none
                // is longer, i ends at the array length.
                for(i=0; i < AppConfig.LocalGiftTime.Length; i++)
                {
                    if(timeLeft < AppConfig.GetLocalGiftTime(i))
                    {
                        break;
                    }
                }
                sessionHitIndex = i + 1;
                nextHit = Time.time + timeLeft;
                return;
            }
        }
        // No saved date, or it has passed: start a fresh wait at the current index.
        Reset();
    }

    protected override void Save()
    {
        base.Save();
        // This goes negative once the gift is available, which Initialize reads as ready.
        ObscuredPrefs.SetInt(PP_KEY_SECOND, (int)GetRemainingSeconds());
        WelrinorObscuredPrefs.SetDate(PP_KEY, System.DateTime.Now.AddSeconds(GetRemainingSeconds()));
    }
}
