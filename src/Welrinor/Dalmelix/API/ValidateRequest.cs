/*
 * Base purchase-validation payload shared by the App Store and Google Play requests. It is filled
 * either by the constructor with explicit values or by Set, which reads the ids and game id from
 * the shared singletons and computes the local UTC offset. ToJson first turns empty strings into
 * null and then serializes with nulls omitted, so unset optional fields never reach the JSON.
 */
using System;
using Newtonsoft.Json;

namespace Welrinor.Dalmelix.API
{
	public class ValidateRequest {

		public ValidateRequest() {}

        /// <summary>
        /// Copies the arguments as given. origAdvId and identifier stay null here unless Set is
        /// called later, and neither path sets store.
        /// </summary>
        public ValidateRequest(string transactionId, string productId, string productName, double amount, string currency, string advertiserId, string gameId, string dalmelixUerId = null, double? offset = null, int? maxValidDays = null, int? level = null, int? maxLevel = null) {
            this.transactionId = transactionId;
            this.productId = productId;
            this.productName = productName;
            this.amount = amount;
            this.currency = currency;
            this.advId = advertiserId;
            this.gameId = gameId;
            this.dalmelixUserId = dalmelixUerId;
            this.offset = offset;
            this.maxDays = maxValidDays;
            this.level = level;
            this.maxLevel = maxLevel;
        }

		public string store { get; set; }
		public string gameId { get; set; }
		public string transactionId { get; set; }
		public string productId { get; set; }
		public string productName { get; set; }
		/// <summary>
		/// amount is a plain double, so it is always written, even when 0, while the nullable
		/// numbers below are dropped when null.
		/// </summary>
		public double amount { get; set; }
		public string currency { get; set; }
		public string advId { get; set; }
		public string origAdvId { get; set; }
		public string identifier { get; set; }
		public string dalmelixUserId { get; set; }
		public double? offset { get; set; }
        public int? maxDays { get; set; }
        public int? level { get; set; }
        public int? maxLevel { get; set; }

        /// <summary>
        /// Empty strings become null so the ignore-null setting in ToJson drops them instead of
        /// sending "" values. amount and the nullable numbers are not touched.
        /// </summary>
        private void Clean()
        {
            if (string.IsNullOrEmpty(this.store))
            {
                this.store = null;
            }
            if (string.IsNullOrEmpty(this.gameId))
            {
                this.gameId = null;
            }
            if (string.IsNullOrEmpty(this.transactionId))
            {
                this.transactionId = null;
            }
            if (string.IsNullOrEmpty(this.productId))
            {
                this.productId = null;
            }
            if (string.IsNullOrEmpty(this.productName))
            {
                this.productName = null;
            }
            if (string.IsNullOrEmpty(this.currency))
            {
                this.currency = null;
            }
            if (string.IsNullOrEmpty(this.advId))
            {
                this.advId = null;
            }
            if (string.IsNullOrEmpty(this.origAdvId))
            {
                this.origAdvId = null;
            }
            if (string.IsNullOrEmpty(this.identifier))
            {
                this.identifier = null;
            }
            if (string.IsNullOrEmpty(this.dalmelixUserId))
            {
                this.dalmelixUserId = null;
            }
        }

        public string ToJson()
        {
            Clean();
            return Newtonsoft.Json.JsonConvert.SerializeObject(this,
                Newtonsoft.Json.Formatting.None,
                new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore });
        }

        public void Set(string transactionId, string productId, string productName, double amount, string currency, int? level = null, int? maxLevel = null)
        {
            // Defaults to 0, so a failing time-zone lookup still yields an offset; the exception
            // is only logged.
            double offset = 0;
            try
            {
                // Gives whole hours as a fraction: UTC+5:30 gives 5.5, and UTC-8 gives -8.
                offset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.UtcNow).TotalHours;
            }
            catch (Exception e)
            {
                WelrinorLog.Exception(e, null);
            }

            this.transactionId = transactionId;
            this.productId = productId;
            this.productName = productName;
            this.amount = amount;
            this.currency = currency;
            this.level = level;
            this.maxLevel = maxLevel;

            // The user id is overwritten only when one exists; otherwise any earlier value is
            // kept.
            if (WelrinorSingleton<Dalmelix>.HasInstance && !string.IsNullOrEmpty(WelrinorSingleton<Dalmelix>.Instance.UserId))
            {
                this.dalmelixUserId = WelrinorSingleton<Dalmelix>.Instance.UserId;
            }
            this.advId = WelrinorSingleton<WelrinorIdentifiers>.Instance.WelrinorAdvertiserId;
            this.origAdvId = WelrinorSingleton<WelrinorIdentifiers>.Instance.AdvertiserId;
            this.identifier = WelrinorSingleton<WelrinorIdentifiers>.Instance.GetIdentifier();
            this.gameId = WelrinorSingleton<DalmelixAPI>.Instance.DalmelixGameId;
            this.offset = offset;
            // Set always fixes maxDays to 1, replacing any value passed to the constructor.
            this.maxDays = 1;
        }
    }
}
