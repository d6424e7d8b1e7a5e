/*
 * Snapshot of the player's game, identity, progress, analytics and store data, for upload and
 * comparison.
 */
using System;

namespace Welrinor.Dalmelix
{
    public class DalmelixUserData : BaseModel
    {
        public string GameId { get; set; }
        public string UserId { get; set; }
        public string AdvId { get; set; }
        public int MaxLevel { get; set; }
        public LocalAnalytics.Data LocalAnalyticsData { get; set; }

        public GameStoreData GameStoreData { get; set; }

        public void Initialize()
        {
            GameId = Dalmelix.Instance.GameId;
            UserId = Dalmelix.Instance.UserId;
            AdvId = WelrinorIdentifiers.Instance.WelrinorAdvertiserId;
            MaxLevel = WelrinorGoogleAnalytics.Instance.GetMaxLevel();
            if (LocalAnalytics.HasData)
            {
                // Serialising and deserialising produces a separate object, so later changes to
                // the live analytics data do not alter this snapshot.
                LocalAnalyticsData = WelrinorJsonConvert.Deserialize<LocalAnalytics.Data>(LocalAnalytics.Instance.LocalData.ToJson());
                // Drops any fractional part of the play time before upload.
                LocalAnalyticsData.TotalPlayTimeMin = (int)LocalAnalyticsData.TotalPlayTimeMin;
            }

            GameStoreData = new GameStoreData();
            GameStoreData.Initialize();
        }

        public bool IsDitto(DalmelixUserData data)
        {
            // Compares the two JSON serialisations, so every serialised property, DateUpdated
            // included, must match.
            return WelrinorJsonConvert.Serialize(this).Equals(WelrinorJsonConvert.Serialize(data));
        }

        public string ToJson()
        {
            // Null properties are left out of the JSON.
            return WelrinorJsonConvert.SerializeObjectIgnoreNull(this);
        }
    }
}
