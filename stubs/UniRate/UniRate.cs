// Stand-in for the UniRate rating-prompt asset (global UniRate, UniRateAppInfo). Counts the app's
// uses (one per UniRate instance, i.e. per start) and the days it was used, remembers ratings and
// reminders in PlayerPrefs, and prompts once enough uses and days have passed, the version is not
// rated and no reminder is pending. Store pages open through Application.OpenURL; there is no
// native review dialog here.
using System;
using System.Globalization;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class UniRate : MonoBehaviour
{
	private const string KEY = "UniRate.";
	private static UniRate instance;

	public static UniRate Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("UniRateManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<UniRate>();
				instance.RecordUse();
			}
			return instance;
		}
	}

	public int usesUntilPrompt = 10;
	public int daysUntilPrompt = 3;
	public float remindPeriod = 1f;
	public string appStoreID = string.Empty;
	public string marketPackageName = string.Empty;
	// The app's version: that of the program started (the host's), unless set.
	public string applicationVersion = Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? string.Empty;

	public int usesCount
	{
		get { return PlayerPrefs.GetInt(KEY + "UsesCount", 0); }
	}

	public int usedDays
	{
		get { return PlayerPrefs.GetInt(KEY + "UsedDays", 0); }
	}

	public bool ratedThisVersion
	{
		get { return PlayerPrefs.HasKey(KEY + "RatedVersion") && PlayerPrefs.GetString(KEY + "RatedVersion") == applicationVersion; }
		set
		{
			if (!value)
			{
				PlayerPrefs.DeleteKey(KEY + "RatedVersion");
				return;
			}
			PlayerPrefs.SetString(KEY + "RatedVersion", applicationVersion);
			PlayerPrefs.SetInt(KEY + "RatedAnyVersion", 1);
		}
	}

	public bool ratedAnyVersion
	{
		get { return PlayerPrefs.GetInt(KEY + "RatedAnyVersion", 0) != 0; }
	}

	private void RecordUse()
	{
		PlayerPrefs.SetInt(KEY + "UsesCount", usesCount + 1);
		string today = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
		if (PlayerPrefs.GetString(KEY + "LastUsedDay", string.Empty) != today)
		{
			PlayerPrefs.SetString(KEY + "LastUsedDay", today);
			PlayerPrefs.SetInt(KEY + "UsedDays", usedDays + 1);
		}
	}

	public bool ShouldPromptForRating()
	{
		if (ratedThisVersion || usesCount < usesUntilPrompt || usedDays < daysUntilPrompt)
			return false;
		string reminded = PlayerPrefs.GetString(KEY + "RemindedAt", string.Empty);
		return reminded.Length == 0
			|| (DateTime.UtcNow - DateTime.Parse(reminded, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)).TotalDays >= remindPeriod;
	}

	public void UniRateUserWantRemind()
	{
		PlayerPrefs.SetString(KEY + "RemindedAt", DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture));
	}

	public void UniRateUserWantToRate()
	{
		ratedThisVersion = true;
		OpenRatePage();
	}

	public void OpenRatePage()
	{
		Application.OpenURL("market://details?id=" + marketPackageName);
	}

	public bool OpenNativeRatePage()
	{
		Debug.Log("UniRate: no native review dialog on this platform");
		return false;
	}

	public string GetItunesServiceUrl()
	{
		return "https://itunes.apple.com/lookup?" + (string.IsNullOrEmpty(appStoreID) ? "bundleId=" + marketPackageName : "id=" + appStoreID);
	}
}

// The app's store entry, read from an iTunes lookup answer.
public class UniRateAppInfo
{
	public bool validAppInfo;
	public string version;
	public string releaseNotes;

	public UniRateAppInfo(string json)
	{
		try
		{
			JToken app = JObject.Parse(json)["results"]?.First;
			version = (string)app?["version"];
			releaseNotes = (string)app?["releaseNotes"];
			validAppInfo = !string.IsNullOrEmpty(version);
		}
		catch (Newtonsoft.Json.JsonException e)
		{
			Debug.LogWarning("UniRate: unreadable app info: " + e.Message);
		}
	}
}
