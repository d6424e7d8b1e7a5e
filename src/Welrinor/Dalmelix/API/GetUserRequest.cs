/*
 * Builds a get-user request prefilled with the advertiser and game ids from the shared singletons.
 * Every fetch flag starts false, so callers switch on the data they want and may attach a device
 * record to save.
 */
using Newtonsoft.Json;

namespace Welrinor.Dalmelix.API
{
	public class GetUserRequest
	{
		public GetUserRequest ()
		{
			AdvId = WelrinorSingleton<WelrinorIdentifiers>.Instance.WelrinorAdvertiserId;
			GameId = WelrinorSingleton<DalmelixAPI>.Instance.DalmelixGameId;
			ToSaveDevice = null;
            ConfigColName = "Config";
			// Clears all three Op flags here; calling FetchAll(true) later requests device,
			// purchase and config together.
			FetchAll (false);
		}

		public string AdvId { get; set; }
		public string GameId { get; set; }
		public bool OpGetDevice { get; set; }
		public bool OpGetPurchase { get; set; }
		public RegisterDeviceRequest ToSaveDevice { get; set; }
		public bool OpGetGameConfig { get; set; }
        public string ConfigColName { get; set; }

		public void FetchAll(bool val)
		{
			this.OpGetDevice = val;
			this.OpGetPurchase = val;
			this.OpGetGameConfig = val;
		}

        public string ToJson(Formatting format = Formatting.None)
        {
            return WelrinorJsonConvert.SerializeObjectIgnoreNull(this, format);
        }
	}
}
