/*
 * Response to device registration: a status, error text and the device record returned as Data,
 * read from JSON into this instance.
 */
using Newtonsoft.Json;

namespace Welrinor.Dalmelix.API
{
	public class RegisterDeviceResponse
	{
		public RegisterDeviceResponse ()
		{
		}
		public int Status { get; set; }
		public string ErrorMessage { get; set; }
		public RegisterDeviceRequest Data { get; set; }
		public bool IsSuccess {
			get {
				return Status==0 && string.IsNullOrEmpty(ErrorMessage);
			}
		}
		public void FromJson(string json){
			WelrinorJsonConvert.PopulateObject(json, this);
		}
	}
}
