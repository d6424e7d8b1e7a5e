/*
 * Response models for the get-user call. GetUserResponse carries a status, an error message and,
 * when requested, the stored device record, a PurchaseSummary and the game config. PurchaseSummary
 * is the nested purchase block.
 */
using Newtonsoft.Json;

namespace Welrinor.Dalmelix.API
{
	public class PurchaseSummary
	{
		public PurchaseSummary ()
		{
		}

		public float TierValue { get; set; }
		public int BestTime { get; set; }
		public int BestDay { get; set; }

		public string ToJson(){
			return WelrinorJsonConvert.SerializeObjectIgnoreNull(this, Formatting.Indented);
		}
	}

	public class GetUserResponse
	{
		public GetUserResponse ()
		{
		}

		public int Status { get; set; }
		public string ErrorMessage { get; set; }
		public RegisterDeviceRequest MyDevice { get; set; }
		public PurchaseSummary MyPurchase { get; set; }
        public ConfigDownloader.Config GameConfig { get; set; }

		public bool IsSuccess {
			get {
				// Success needs both Status 0 and empty error text, so Status 0 with ErrorMessage
				// "x" still counts as a failure.
				return Status==0 && string.IsNullOrEmpty(ErrorMessage);
			}
		}

		public void FromJson(string json){
			WelrinorJsonConvert.PopulateObject(json, this);
		}

		public string ToJson(){
			return WelrinorJsonConvert.SerializeObjectIgnoreNull(this, Formatting.Indented);
		}
	}
}
