/*
 * Batches score, friend and cross-promo loads into single LoadScore cloud calls. Callers queue ids
 * and call Enqueue, which sets nextHit. Update starts LoadNow once the backend is connected, a
 * fetch is pending, none is in flight and nextHit has passed. Named events in WelrinorEventManager
 * throttle each kind of data, and the reply handler re-arms them for another 3 hours.
 * IdentityChanged calls NowEvent on the same keys that LoadNow checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Newtonsoft.Json;
using Welrinor;
using Welrinor.Dalmelix;

namespace Welrinor.Dalmelix
{
    public class DalmelixScoreLoader : MonoBehaviour
    {
        const string EVENT_LOAD_MY_DATA = "DalmelixScoreLoader.EVENT_LOAD_MY_DATA";
        const string EVENT_LOAD_FRIEND_SCORE = "DalmelixScoreLoader.EVENT_LOAD_FRIEND_SCORE";
        const string EVENT_LOAD_CROSS_PROMO = "DalmelixScoreLoader.EVENT_LOAD_CROSS_PROMO";

        const float LOAD_MY_SCORE_HOURS = 3f;
        const float LOAD_FRIEND_SCORE_HOURS = 3f;
        const float LOAD_CROSS_PROMO_HOURS = 3f;

        /// <summary>
        /// isFetching blocks a second cloud call while one is in flight. isFetchPending records
        /// that a fetch was requested.
        /// </summary>
        bool isFetching;
        bool isFetchPending;

        List<string> pendingSocialQueue = new List<string>();
        List<SocialKey> pendingCrossQueue = new List<SocialKey>();
        /// <summary>
        /// Friends loaded so far, kept so that IdentityChanged can reach each friend's own throttle
        /// key.
        /// </summary>
        HashSet<string> loadedFriendIds = new HashSet<string>();

        /// <summary>
        /// Starts at float.MaxValue, so no fetch runs until the first Enqueue.
        /// </summary>
        float nextHit = float.MaxValue;

        public void IdentityChanged()
        {
            WelrinorEventManager.Instance.NowEvent(EVENT_LOAD_MY_DATA);
            WelrinorEventManager.Instance.NowEvent(EVENT_LOAD_FRIEND_SCORE);
            // Covers every friend loaded so far, then forgets them, because their keys belong to
            // the previous identity.
            foreach (var friendId in loadedFriendIds)
            {
                WelrinorEventManager.Instance.NowEvent(GetFriendEventKey(friendId));
            }
            loadedFriendIds.Clear();
            WelrinorEventManager.Instance.NowEvent(EVENT_LOAD_CROSS_PROMO);
        }

        public void Refresh()
        {
            // Uses the constant's value, 3, as a delay of 3 seconds before the fetch.
            Enqueue(LOAD_MY_SCORE_HOURS);
        }

        public void LoadSocialIds(List<string> socialIds)
        {
            pendingSocialQueue.AddRange(socialIds);
            Enqueue(10f);
        }

        public void LoadCrossUserData(List<SocialKey> socialIds, bool loadNow = false)
        {
            pendingCrossQueue.AddRange(socialIds);
            if (loadNow)
            {
                WelrinorEventManager.Instance.NowEvent(EVENT_LOAD_CROSS_PROMO);
                Enqueue(1f);
            }
            else
            {
                Enqueue(15f);
            }
        }

        void Enqueue(float delay)
        {
            // If the scheduled time has already passed, a new one is set from now. Otherwise the
            // earlier time wins, but never sooner than 1 s from now. Example: now 100, nextHit
            // 110, delay 3 gives max(101, min(110, 103)) = 103.
            var sec = Time.realtimeSinceStartup + delay;
            if (this.nextHit < Time.realtimeSinceStartup)
            {
                this.nextHit = sec;
            }
            else
            {
                this.nextHit = Math.Max(Time.realtimeSinceStartup + 1f, Math.Min(this.nextHit, sec));
            }
            isFetchPending = true;
        }

        void Update()
        {
            // All four conditions must hold; a queued fetch simply waits while the backend is
            // disconnected.
            if (WelrinorSingleton<Dalmelix>.Instance.IsConnected && isFetchPending && !isFetching && Time.realtimeSinceStartup > this.nextHit)
            {
                LoadNow();
            }
        }

        bool Contains(List<SocialKey> socialKeys, SocialKey id)
        {
            foreach (var item in socialKeys)
            {
                // Matches on GameId and SocialId rather than reference, so equal keys from
                // separate lists count as duplicates.
                if (item.GameId == id.GameId && item.SocialId == id.SocialId)
                {
                    return true;
                }
            }
            return false;
        }

        void LoadNow()
        {
            isFetchPending = false;
            isFetching = true;
            var request = new LoadScoreRequest();
            // The player's own scores are requested only when their throttle allows it.
            if (WelrinorEventManager.Instance.IsReady(EVENT_LOAD_MY_DATA, true))
            {
                request.UserId = Dalmelix.Instance.UserId;
            }

            // While the cross-promo throttle is closed, its queue is kept intact for a later
            // fetch.
            if (pendingCrossQueue != null && pendingCrossQueue.Count > 0 && WelrinorEventManager.Instance.IsReady(EVENT_LOAD_CROSS_PROMO, true))
            {
                request.CrossPromoIds = new List<SocialKey>();
                foreach (var item in pendingCrossQueue)
                {
                    if (!Contains(request.CrossPromoIds, item))
                    {
                        request.CrossPromoIds.Add(item);
                    }
                }
                pendingCrossQueue.Clear();
            }

            if (pendingSocialQueue != null && pendingSocialQueue.Count > 0)
            {
                request.SocialIds = new List<string>();
                foreach (var item in pendingSocialQueue)
                {
                    // Ids whose per-friend throttle is closed are dropped, because the whole queue
                    // is cleared afterwards.
                    if (WelrinorEventManager.Instance.IsReady(GetFriendEventKey(item), true) && !request.SocialIds.Contains(item))
                    {
                        request.SocialIds.Add(item);
                    }
                }
                pendingSocialQueue.Clear();
            }

            request.CleanUp();

            // With nothing left after filtering, isFetching is cleared here so that Update can try
            // again later.
            if (!request.HasAnythingToLoad())
            {
                isFetching = false;
                return;
            }

            WelrinorSingleton<DalmelixCloud>.Instance.InvokeCloud("LoadScore", request.ToJson(), (succes, result) =>
            {
                // Runs first and on failure as well, so a failed call or an unreadable reply still
                // unblocks later fetches; the queued ids were already cleared and are not retried.
                isFetching = false;
                if (succes)
                {
                    ScoresLoadedFromCloud(WelrinorJsonConvert.Deserialize<LoadScoreResponse>(result));
                }
            });
        }

        void ScoresLoadedFromCloud(LoadScoreResponse cloudScores)
        {
            WelrinorLog.Warn("ScoresLoadedFromCloud");

            if (cloudScores.Scores != null)
            {
                foreach (var item in cloudScores.Scores)
                {
                    // The own-data throttle is re-armed only when the reply actually contains one
                    // of this user's scores.
                    if (item.UserId == Dalmelix.Instance.UserId)
                    {
                        WelrinorEventManager.Instance.ResetRegisterEventHours(EVENT_LOAD_MY_DATA, LOAD_MY_SCORE_HOURS);
                        break;
                    }
                }
                Dalmelix.Instance.ScoreManager.ScoreListLoaded(cloudScores.Scores);
            }
            if (cloudScores.SocialMaps != null)
            {
                foreach (var item in cloudScores.SocialMaps)
                {
                    // Each friend returned gets its own 3-hour throttle and is remembered so that
                    // IdentityChanged can reset it.
                    WelrinorEventManager.Instance.ResetRegisterEventHours(GetFriendEventKey(item.SocialId), LOAD_FRIEND_SCORE_HOURS);
                    loadedFriendIds.Add(item.SocialId);
                }
                Dalmelix.Instance.SocialMapManager.SocialMapsLoaded(cloudScores.SocialMaps);
            }
            if (cloudScores.CrossUserData != null)
            {
                WelrinorEventManager.Instance.ResetRegisterEventHours(EVENT_LOAD_CROSS_PROMO, LOAD_CROSS_PROMO_HOURS);
                Dalmelix.Instance.UserDataManager.LoadedCrossDataFromCloud(cloudScores.CrossUserData);
            }
            if (cloudScores.MyUserData != null)
            {
                Dalmelix.Instance.UserDataManager.LoadedMyDataFromCloud(cloudScores.MyUserData);
            }
            // Raised after all parts are applied, whichever parts the reply held.
            Dalmelix.OnDataLoaded.Invoke();
        }

        string GetFriendEventKey(string socialId)
        {
            return EVENT_LOAD_FRIEND_SCORE + socialId;
        }
    }
}
