/*
 * App Store validation payload: the base fields plus the receipt and the device's vendor id.
 */
using Newtonsoft.Json;

namespace Welrinor.Dalmelix.API
{
	public class ValidateRequestApple : ValidateRequest {

		public ValidateRequestApple() {}

        public ValidateRequestApple(string transactionId, string receipt, string productId, string productName, double amount, string currency, string advertiserId, string gameId, string userId = null, double? offset = null, int? maxValidDays = null, int? level = null, int? maxLevel = null)
            : base(transactionId, productId, productName, amount, currency, advertiserId, gameId, userId, offset, maxValidDays, level, maxLevel) {
            this.receipt = receipt;
            // The vendor id is always read from the identifiers singleton, never passed in; the
            // parameterless constructor leaves it null.
            this.iosVendorId = WelrinorSingleton<WelrinorIdentifiers>.Instance.IosVendorId;
        }

		public string receipt { get; set; }
		public string iosVendorId { get; set; }
	}
}
