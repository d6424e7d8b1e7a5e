/*
 * DailySale keeps one static list of sales shared by the whole app, each with a type, a value and
 * a UTC start and end, and answers which sales are active and which is largest. SaleManager fills
 * that list: Initialize restores the sales saved by the last GetFutureSales call, keeping only
 * those active now, and may add a short random in-app sale. GetFutureSales, used when
 * notifications are scheduled, builds future in-app sales at given hour offsets and saves them
 * with the current local ones. A scheduled sale therefore becomes visible once a later Initialize
 * finds it active.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Welrinor;

namespace Welrinor 
{
    public class DailySale
    {
        [Serializable]
        public class SaleInfo
        {
            public enum Type
            {
                NONE,
                BONUS_MULTIPLIER,
                IN_APP_BONUS
            }
            public float sale;
            public Type saleType;
            public DateTime start;
            public DateTime end;

            /// <summary>
            /// Type NONE, started two hours ago and ended an hour ago, so a parameterless instance
            /// is neither valid nor active.
            /// </summary>
            public SaleInfo() : this(0, Type.NONE, DateTime.UtcNow.AddHours(-2), 1)
            {

            }

            /// <summary>
            /// The end is the start plus whole hours: a start 23 hours from now with 6 hours ends
            /// 29 hours from now.
            /// </summary>
            public SaleInfo(float sale, Type saleType, DateTime start, int hoursDuration) : this(sale, saleType, start, start.AddHours(hoursDuration))
            {

            }

            public SaleInfo(float sale, Type saleType, DateTime start, DateTime end)
            {
                this.sale = sale;
                this.saleType = saleType;
                this.start = start;
                this.end = end;
            }

            public bool IsActive()
            {
                // Both bounds are exclusive and compared with UTC, so start and end must be UTC
                // too.
                return IsValid() && (DateTime.UtcNow > start) && (DateTime.UtcNow < end);
            }

            public bool IsValid()
            {
                // Only the two real types with a positive value count; NONE never does.
                if (saleType == Type.NONE)
                {
                    return false;
                }
                if (saleType == Type.IN_APP_BONUS && sale <= 0)
                {
                    return false;
                }
                if (saleType == Type.BONUS_MULTIPLIER && sale <= 0)
                {
                    return false;
                }
                return true;
            }

            public bool IsExpired()
            {
                return DateTime.UtcNow > end;
            }

            public bool IsWaiting()
            {
                return DateTime.UtcNow < start;
            }

            public TimeSpan TimeRemaining()
            {
                if (IsActive())
                {
                    return end.Subtract(System.DateTime.UtcNow);
                }
                // Zero outside the active window, including before a sale starts.
                return TimeSpan.Zero;
            }


            public string NotificationLargeIcon()
            {
                    return string.Empty;
            }

            public string NotificationTitle()
            {
                if (saleType == Type.BONUS_MULTIPLIER)
                {
                    // For example, a value of 2 gives "2x Bonus Now".
                    return string.Format("{0}x Bonus Now", sale.ToString());
                }
                if (saleType == Type.IN_APP_BONUS)
                {
                    // The value goes before the localized title text, as in "9% " followed by that
                    // text.
                    return string.Format("{0}% " + TextStrings.Get(Google2u.Localization.rowIds.ID_SALE_NOTIF_TITLE), sale.ToString());
                }
                WelrinorLog.Error("NotificationTitle: Invalid saletype: " + ToString());
                return "Beach Pop";
            }

            public string NotificationMessage()
            {
                // Duration in whole hours, truncated: 6 hours gives "6 hours". At 48 or more the
                // text switches to whole days, so 54 hours gives "2 days".
                int hours = (int)((end.Subtract(start)).TotalHours);
                string timeString = hours.ToString() + ((hours == 1) ? " hour" : " hours");
                if (hours >= 48)
                {
                    // get days instead.
                    int days = hours / 24;
                    timeString = days.ToString() + ((days == 1) ? " day" : " days");
                }

                if (saleType == Type.BONUS_MULTIPLIER)
                {
                    return string.Format("{0}x Bonus coins. {1} remaining.", sale.ToString(), timeString );
                }
                if (saleType == Type.IN_APP_BONUS)
                {
                    // In-app sales use one of three localized descriptions picked at random,
                    // filled with the value as an integer. The duration text is only used for
                    // multipliers.
                    return TextStrings.GetFmt(WelrinorRandom.pickRandom(Google2u.Localization.rowIds.ID_SALE_NOTIF_DESC, Google2u.Localization.rowIds.ID_SALE_NOTIF_DESC_1, Google2u.Localization.rowIds.ID_SALE_NOTIF_DESC_2), ((int)sale).ToString());
                }
                WelrinorLog.Error("NotificationMessage: Invalid saletype: " + saleType);
                return TextStrings.Get(Google2u.Localization.rowIds.ID_LOVE);
            }

            public override string ToString()
            {
                return string.Format("[SaleInfo] sale:{0}, saleType:{1}, start:{2}, end:{3}", sale, saleType, start, end);
            }
        }
        /// <summary>
        /// Static, so every sale added anywhere lives in this one list until it is removed or
        /// cleared.
        /// </summary>
        private static List<SaleInfo> sales = new List<SaleInfo>();

        public static bool AddActive(SaleInfo sale)
        {
            // Only sales active at this moment are accepted; expired, waiting or invalid ones are
            // rejected.
            if (sale != null && sale.IsActive())
            {
                DailySale.Add(sale);
                return true;
            }
            return false;
        }

        public static void Add(SaleInfo sale)
        {
            WelrinorLog.Info("Added sale: " + sale);
            sales.Add(sale);
        }

        public static void Remove(SaleInfo sale)
        {
            sales.Remove(sale);
        }

        public static void ClearExpired()
        {
            for (int i = 0; i < sales.Count; ++i)
            {
                if (sales[i].end < DateTime.UtcNow)
                {
                    sales.RemoveAt(i);
                    // Stepping back after RemoveAt re-checks the element that moved into this
                    // index. With sales [A, B] both expired, both are removed.
                    --i;
                }
            }
        }

        public static string PrintActiveSales()
        {
            string str = string.Empty;
            foreach (SaleInfo sale in DailySale.sales)
            {
                if (sale.IsActive())
                {
                    str += sale.ToString() + " , ";
                }
            }
            return str;
        }

        public static float GetMaxSaleValue(SaleInfo.Type saleType)
        {
            // Starting at 0 means that no matching active sale returns 0, which IsIAPSaleOn reads
            // as off.
            float max = 0;
            foreach (SaleInfo sale in DailySale.sales)
            {
                if (sale.IsActive() && sale.saleType == saleType && sale.sale > max )
                {
                    max = sale.sale;
                }
            }
            return max;
        }

        public static SaleInfo GetLargestSale(SaleInfo.Type saleType)
        {
            if (DailySale.sales == null || DailySale.sales.Count == 0)
            {
                return null;
            }
            SaleInfo largestSale = null;
            foreach (SaleInfo sale in DailySale.sales)
            {
                if (sale.IsActive() && sale.saleType == saleType)
                {
                    // On equal values the earlier sale in the list is kept. Null means there is no
                    // active sale of that type.
                    if (largestSale == null)
                    {
                        largestSale = sale;
                    }
                    else if (sale.sale > largestSale.sale)
                    {
                        largestSale = sale;
                    }
                }
            }
            return largestSale;
        }
    }
}

public class SaleManager : WelrinorSingleton<SaleManager>
{
    /// <summary>
    /// ObscuredPrefs key holding the JSON list written by GetFutureSales.
    /// </summary>
    const string PP_SALE_KEY = "SaleManagerSales";
    //For Scheduling push. 
    const float SCHEDULE_FUTURE_NOTIFICATIONS_DELAY = 10f;
    /// <summary>
    /// Date of the last viewed in-app sale; CreateNowSales waits 12 hours after it.
    /// </summary>
    const string LastNowSaleKey = "LastSale";

    public void Initialize()
    {
        string now = ObscuredPrefs.GetString(PP_SALE_KEY, string.Empty);
        if (!string.IsNullOrEmpty(now))
        {
            List<DailySale.SaleInfo> timedSaleList = WelrinorJsonConvert.Deserialize<List<DailySale.SaleInfo>>(now);
            // Only the local list is reset here. Saved sales that are no longer active fail
            // AddActive and are left out.
            localActiveSales.Clear();
            if (timedSaleList != null)
            {
                foreach (DailySale.SaleInfo sale in timedSaleList)
                {
                    if (DailySale.AddActive(sale))
                    {
                        localActiveSales.Add(sale);
                    }
                }
            }
            // Listeners are notified only when saved data existed.
            ActiveSalesUpdated();
        }
        // Runs even when nothing was saved.
        CreateNowSales();
    }

    protected override void RefreshPause()
    {
        base.RefreshPause();
        // Skipped for a continued session, so sales are rebuilt only when a new session starts.
        if (!LocalAnalytics.Instance.IsContinuedSession)
        {
            Initialize();
        }
    }

    #region now sales
    /// <summary>
    /// In-app sales active right now, kept so that GetFutureSales can save them along with the
    /// future ones.
    /// </summary>
    private List<DailySale.SaleInfo> localActiveSales = new List<DailySale.SaleInfo>();
    // Create sales that the user can see now. 
    private void CreateNowSales()
    {
        bool testMode = AppConfig.TEST;
        // Three in ten calls pass the roll and reach the 12-hour check. A never-set date reads as
        // MinValue and always passes. Test mode skips both checks.
        if (((WelrinorRandom.getRandomWeightageBool(30) ? (System.DateTime.UtcNow.Subtract(WelrinorPlayerPrefs.GetDate(LastNowSaleKey, DateTime.MinValue)).TotalHours > 12) : false)) || testMode)
        {
            // The start is set one minute back so AddActive accepts the sale at once. The value
            // and the length in minutes come from pickRandom over the listed values.
            DailySale.SaleInfo iapSale = new DailySale.SaleInfo(
                                                WelrinorRandom.pickRandom(5f, 7f, 9f, 11f),  
                                                DailySale.SaleInfo.Type.IN_APP_BONUS, 
                                                DateTime.UtcNow.AddMinutes(-1), 
                                                DateTime.UtcNow.AddMinutes(WelrinorRandom.pickRandom(20, 30, 30, 60))                                               
            );
            if (DailySale.AddActive(iapSale))
                localActiveSales.Add(iapSale);
        }
    }
    #endregion

    #region future sales
    public List<DailySale.SaleInfo> GetFutureSales(int[] gapHours)
    {
        List<DailySale.SaleInfo> timedSaleList = new List<DailySale.SaleInfo>();
        // add IAP sales
        float iapSaleScale = 1;// sales get lesser over time.
        int saleDuration = 6; // initial duration hours.
        // With SALE_HOUR_GAP {23, 72} the scale is 1, then 1.5. The first sale starts in 23 hours,
        // lasts 6 hours and is worth 5 or 10. The second starts in 72 hours, lasts (int)(1.5*6) =
        // 9 hours and is worth 7 (truncated from 7.5) or 15.
        foreach (int hr in gapHours)
        {
            timedSaleList.Add( 
                new DailySale.SaleInfo(
                    (int)WelrinorRandom.pickRandom(iapSaleScale * 5, iapSaleScale * 10), 
                    DailySale.SaleInfo.Type.IN_APP_BONUS, 
                    DateTime.UtcNow.AddHours(hr),
                    (int)(iapSaleScale*saleDuration)
                )
            );         
            iapSaleScale *= 1.5f;
        }

        // save the scheduled sales. 
        List<DailySale.SaleInfo> allActiveSales = new List<DailySale.SaleInfo>(timedSaleList);
        allActiveSales.AddRange(localActiveSales);
        // Overwrites the saved list each time, so only the newest future sales plus the current
        // local ones reach the next Initialize.
        ObscuredPrefs.SetString(PP_SALE_KEY, WelrinorJsonConvert.Serialize(allActiveSales));
        return timedSaleList;
    }
    #endregion

    public void SaleViewed()
    {
        // hide for 12 hrs.
        if (SaleManager.Instance.IsIAPSaleOn)
        {
            WelrinorPlayerPrefs.SetDate(LastNowSaleKey, DateTime.UtcNow);
        }
    }

    public bool IsIAPSaleOn
    {
        get
        {
            // The value passes through an integer cast, so anything below 1 counts as no sale.
            return (GetIAPSale() > 0);
        }
    }

    public int GetIAPSale()
    {
        return (int)DailySale.GetMaxSaleValue(DailySale.SaleInfo.Type.IN_APP_BONUS);
    }
    
    public DailySale.SaleInfo GetIAPSaleInfo()
    {
        return DailySale.GetLargestSale(DailySale.SaleInfo.Type.IN_APP_BONUS);;
    }

    /// <summary>
    /// Starts as an empty delegate so that Initialize can call it without a null check.
    /// </summary>
    public static System.Action ActiveSalesUpdated = () => { };
}
