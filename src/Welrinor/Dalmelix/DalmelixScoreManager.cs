/*
 * Keeps the best known score per user and level, and the highest level id per user. Both are
 * persisted as JSON in ObscuredPrefs. Cloud replies merge in through ScoreListLoaded. This
 * recomputes the per-user maximum level, saves the map and writes better cloud scores into
 * LevelPlayerPrefs. GetScoresToUpload goes the other way, comparing local level scores against
 * this map. Initialize must run first to load the stored map.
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
    public class DalmelixScoreManager : MonoBehaviour
    {
        const string SCORE_MAP_PP_KEY = "DalmelixScoreMapKey";

        /// <summary>
        /// User id → (level id → best score).
        /// </summary>
        Dictionary<string, Dictionary<long, long>> userLevelScoreMap = new Dictionary<string, Dictionary<long, long>>();
        /// <summary>
        /// User id → highest level id present in that user's score map; this is a level number, not
        /// a score.
        /// </summary>
        Dictionary<string, long> userMaxLevelMap = new Dictionary<string, long>();

        public void Initialize()
        {
            ReadLocal();
        }

        public long GetScore(string userId, long level, long defaultVal = 0)
        {
            if (userLevelScoreMap.ContainsKey(userId) && userLevelScoreMap[userId].ContainsKey(level))
            {
                return userLevelScoreMap[userId][level];
            }
            return defaultVal;
        }

        public long GetMyScore(long level, long defaultVal = 0)
        {
            return GetScore(Dalmelix.Instance.UserId, level, defaultVal);
        }

        public long GetUserMaxLevelScore(string userId, long defaultVal = 0)
        {
            if (userMaxLevelMap.ContainsKey(userId))
            {
                return userMaxLevelMap[userId];
            }
            return defaultVal;
        }

        public void ScoreListLoaded(List<DalmelixScore> scoreList)
        {
            if (scoreList == null)
            {
                return;
            }
            foreach (var score in scoreList)
            {
                if (!userLevelScoreMap.ContainsKey(score.UserId))
                {
                    userLevelScoreMap[score.UserId] = new Dictionary<long, long>();
                }
                if (!userLevelScoreMap[score.UserId].ContainsKey(score.LevelId))
                {
                    userLevelScoreMap[score.UserId][score.LevelId] = 0;
                }
                // Merging keeps the maximum, so a stored 500 survives a cloud value of 300.
                userLevelScoreMap[score.UserId][score.LevelId] = Math.Max(score.ScoreValue, userLevelScoreMap[score.UserId][score.LevelId]);
            }
            UserLevelScoreMapUpdated();
            SyncLocalFromCloud(scoreList);
        }

        public List<DalmelixScore> GetScoresToUpload()
        {
            var ret = new List<DalmelixScore>();

            var levelScoreToSave = new Dictionary<long, long>();


            // Walks levels from 1 upwards and stops at the first locked one, so levels after a gap
            // are never uploaded.
            for(int i = 1; i <= WelrinorSingleton<ScoreManager>.Instance.MAX_LEVELS; ++i)
            {
                if (!LevelPlayerPrefs.GetUnlock(i))
                {
                    break;
                }
                var localScore = LevelPlayerPrefs.GetScore(i);
                // ローカルスコアがクラウドスコアより大きければ保存
                if (WelrinorSingleton<Dalmelix>.Instance.ScoreManager.GetMyScore(i) < localScore)
                {
                    levelScoreToSave.Add(i, localScore);
                }
            }


            foreach (var item in levelScoreToSave)
            {
                // UserId is left unset on these entries, so only level and score are filled in.
                var ms = new DalmelixScore
                {
                    LevelId = item.Key,
                    ScoreValue = item.Value
                };
                ret.Add(ms);
            }
            return ret;
        }

        void SyncLocalFromCloud(List<DalmelixScore> cloudScoreList)
        {
            // このユーザーのスコアを読んでLocalスコアと比べる
            foreach (var score in cloudScoreList)
            {
                if (score.UserId == Dalmelix.Instance.UserId)
                {
                    int lv = (int)score.LevelId;
                    int sc = (int)score.ScoreValue;
                    if (sc > LevelPlayerPrefs.GetScore(lv))
                    {
                        // クラウドスコアがローカルスコアよりも上回ったらローカルのを上書きする
                        LevelPlayerPrefs.SetScore(lv, sc);
                    }
                }
            }
            // Unlocks up to this user's highest level id from the map, or 0 when the user has no
            // entries.
            LevelPlayerPrefs.SetUnlock((int)GetUserMaxLevelScore(Dalmelix.Instance.UserId));
        }

        void PrintMap()
        {
            var log = string.Empty;
            foreach (var item1 in userLevelScoreMap)
            {
                log += "(User: [" + item1.Key + "] : [ ";
                foreach (var item2 in item1.Value)
                {
                    log = log + "(" + item2.Key + "," + item2.Value + "),";
                }
                log += "])";
            }
        }

        void UserLevelScoreMapUpdated()
        {
            // recalculate
            userMaxLevelMap.Clear();
            foreach (var item in userLevelScoreMap)
            {
                // Rebuilt from scratch on every update, then saved, so the stored map always
                // matches memory.
                userMaxLevelMap[item.Key] = item.Value.Keys.Max();
            }

            SaveLocal();
        }

        void SaveLocal()
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString(SCORE_MAP_PP_KEY, Newtonsoft.Json.JsonConvert.SerializeObject(userLevelScoreMap));
        }

        void ReadLocal()
        {
            // read local
            if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey(SCORE_MAP_PP_KEY))
            {
                // Replaces the whole in-memory map with the stored one, then recomputes the
                // maximum levels.
                userLevelScoreMap = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, Dictionary<long, long>>>(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString(SCORE_MAP_PP_KEY));
            }
            UserLevelScoreMapUpdated();
        }
    }
}
