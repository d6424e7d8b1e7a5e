// Stand-in for Facebook Audience Network's AdSettings (the game's own AudienceNetwork.SdkVersion
// sits beside it in src/): test devices are kept in a list and logged.
using System.Collections.Generic;
using UnityEngine;

namespace AudienceNetwork
{
	public static class AdSettings
	{
		public static readonly List<string> TestDevices = new List<string>();

		public static void AddTestDevice(string deviceID)
		{
			TestDevices.Add(deviceID);
			Debug.Log("AudienceNetwork test device added: " + deviceID);
		}
	}
}
