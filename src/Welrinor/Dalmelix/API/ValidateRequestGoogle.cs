/*
 * Google Play validation payload: the base fields plus the purchase data, its signature, an
 * optional billing key and the device's Android id.
 */
using Newtonsoft.Json;

namespace Welrinor.Dalmelix.API
{
	public class ValidateRequestGoogle : ValidateRequest {

		public ValidateRequestGoogle() {}

        public ValidateRequestGoogle(string transactionId, string purchaseData, string signature, string productId, string productName, double amount, string currency, string advertiserId, string gameId, string gpBillingKey = null, string userId = null, double? offset = null, int? maxValidDays = null, int? level = null, int? maxLevel = null)
            : base(transactionId, productId, productName, amount, currency, advertiserId, gameId, userId, offset, maxValidDays, level, maxLevel) {
            this.purchaseData = purchaseData;
            this.signature = signature;
            this.gpBillingKey = gpBillingKey;
            // androidId always comes from the identifiers singleton. gpBillingKey is not covered
            // by Clean, so an empty string is sent as "" while null is omitted.
            this.androidId = WelrinorSingleton<WelrinorIdentifiers>.Instance.AndroidId;
        }

		public string purchaseData { get; set; }
		public string signature { get; set; }
		public string gpBillingKey { get; set; }
        public string androidId { get; set; }
	}
}
