/*
 * Registers Audience Network test devices when it starts, including this Android device's ID
 * computed from its hashed android_id.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public class FbAddTestDevices : MonoBehaviour {

	// Use this for initialization
	void Start () {
		AddTestDevices();
	}

	void AddTestDevices()
	{
		Debug.Log("-- Adding audience network test devices ---");
		AudienceNetwork.AdSettings.AddTestDevice("TEST_DEVICE_ID_1");
		AudienceNetwork.AdSettings.AddTestDevice("TEST_DEVICE_ID_2");
		AudienceNetwork.AdSettings.AddTestDevice(GetAndroidAdMobID());
	}

	public static string GetAndroidAdMobID()
	{
		// Reads Settings.Secure android_id through the current Unity activity's content resolver
		// over JNI.
		AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
		AndroidJavaObject secure = new AndroidJavaObject("android.provider.Settings$Secure");
		string android_id = secure.CallStatic<string>("getString", contentResolver, "android_id");

		// The MD5 hex of the ID, in upper case.
		return Md5Sum(android_id).ToUpper();
	}

	/// <summary>
	/// UTF-8 encodes the text, hashes it with MD5 and writes each byte as two lower-case hex
	/// digits.
	/// </summary>
	public static string Md5Sum(string strToEncrypt) {
		System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
		byte[] bytes = ue.GetBytes(strToEncrypt);

		// hash bytes
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] hashBytes = md5.ComputeHash(bytes);

		// Convert the hash bytes to a string (base 16)
		string hashString = "";

		for (int i = 0; i < hashBytes.Length; i++)
		{
			// PadLeft keeps single-digit bytes two characters wide; byte 10 gives 0a, not a.
			hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}

		// MD5 yields 16 bytes, which is already 32 characters, so this padding leaves the result
		// unchanged.
		return hashString.PadLeft(32, '0');
	}
}
