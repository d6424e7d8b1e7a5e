// Stand-in for Stan's Assets Android Native: package checks (nothing else is installed on this machine,
// so every check answers "not installed" on a later frame), local notifications and toasts (kept in
// memory and logged), immersive mode, Google Play billing details and the Google Play account (no
// account signed in here).
using System;
using System.Collections.Generic;
using SA.Common;
using SA.Common.Models;
using SA.Common.Pattern;
using UnityEngine;

public class AN_PackageCheckResult : Result
{
	public string packageName;

	public AN_PackageCheckResult(string packageName, bool installed)
		: base(installed ? null : new Error(1, packageName + " is not installed"))
	{
		this.packageName = packageName;
	}
}

public class AndroidNativeUtility : Singleton<AndroidNativeUtility>
{
	public static event Action<AN_PackageCheckResult> OnPackageCheckResult = delegate { };

	public void CheckIsPackageInstalled(string packageName)
	{
		Debug.Log("[Android Native] package check: " + packageName + " (not installed)");
		StandIn.Later(() => OnPackageCheckResult(new AN_PackageCheckResult(packageName, false)));
	}
}

public class LocalNotificationTemplate
{
	public int id;
	public string title;
	public string message;
	public DateTime fireDate;
	public string largeIcon;
}

public class AndroidNotificationBuilder
{
	readonly LocalNotificationTemplate template;

	public AndroidNotificationBuilder(int id, string title, string message, int seconds)
	{
		template = new LocalNotificationTemplate { id = id, title = title, message = message, fireDate = DateTime.Now.AddSeconds(seconds) };
	}

	public void SetLargeIcon(string iconName)
	{
		template.largeIcon = iconName;
	}

	internal LocalNotificationTemplate Template { get { return template; } }
}

public class AndroidNotificationManager : Singleton<AndroidNotificationManager>
{
	public event Action<int> OnNotificationIdLoaded = delegate { };

	readonly List<LocalNotificationTemplate> pending = new List<LocalNotificationTemplate>();

	public int ScheduleLocalNotification(AndroidNotificationBuilder builder)
	{
		var template = builder.Template;
		pending.RemoveAll(n => n.id == template.id);
		pending.Add(template);
		Debug.Log("[Android Native] notification #" + template.id + " at " + template.fireDate + ": " + template.title + " / " + template.message);
		return template.id;
	}

	public List<LocalNotificationTemplate> LoadPendingNotifications(bool includeAll)
	{
		return includeAll ? new List<LocalNotificationTemplate>(pending) : pending.FindAll(n => n.fireDate > DateTime.Now);
	}

	/// <summary>The app was started by the host, not from a notification: the id is -1.</summary>
	public void LocadAppLaunchNotificationId()
	{
		StandIn.Later(() => OnNotificationIdLoaded(-1));
	}

	public void ShowToastNotification(string text)
	{
		Debug.Log("[Android Native] toast: " + text);
	}
}

public class AndroidInAppPurchaseManager : Singleton<AndroidInAppPurchaseManager>
{
	public static AndroidInAppPurchaseManager Client { get { return Instance; } }

	public void RetrieveProducDetails()
	{
		Debug.Log("[Android Native billing] retrieve product details");
	}
}

public class ImmersiveMode : Singleton<ImmersiveMode>
{
	public bool IsEnabled { get; private set; }

	public void EnableImmersiveMode()
	{
		IsEnabled = true;
		Debug.Log("[Android Native] immersive mode on");
	}
}

public class GooglePlayerTemplate
{
	public string playerId;
	public string name;
}

/// <summary>Google Play Games account state: nothing signs in to it on this machine.</summary>
public class GooglePlayManager : Singleton<GooglePlayManager>
{
	public string currentAccount;
	public List<string> deviceGoogleAccountList = new List<string>();
	public GooglePlayerTemplate player;
	public string loadedAuthToken;
}

namespace SA.Android.GMS.Games
{
	// The game imports this namespace and uses none of its types.
	internal static class GamesNamespace
	{
	}
}
