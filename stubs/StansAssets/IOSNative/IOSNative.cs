// Stand-in for Stan's Assets iOS Native: native dialogs (answer on a later frame with the button the
// STUB_DIALOG_BUTTON setting names: "yes"/"ok"/"right" or the button's label = the right (positive)
// button; unset or anything else = the left (negative) button), app badge, TestFlight flag, URL checks
// (nothing else is installed here), local notifications (kept in memory), the device, Game Center (no
// player signed in here) and ReplayKit's recording events.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using SA.Common;
using SA.Common.Pattern;
using UnityEngine;

public static class IOSNativeUtility
{
	/// <summary>This build is not a TestFlight beta.</summary>
	public static bool IsRunningTestFlightBeta { get { return false; } }

	public static void SetApplicationBagesNumber(int count)
	{
		Debug.Log("[iOS Native] badge " + count);
	}
}

public enum IOSDialogResult
{
	LeftButton,
	RightButton,
}

public class IOSDialog
{
	public event Action<IOSDialogResult> OnComplete = delegate { };

	public static IOSDialog Create(string title, string message, string yes, string no)
	{
		var dialog = new IOSDialog();
		bool positive = StandIn.DialogAnswersPositive(yes);
		Debug.Log("[iOS Native] dialog \"" + title + "\" [" + no + " | " + yes + "] answered: " + (positive ? yes : no));
		StandIn.Later(() => dialog.OnComplete(positive ? IOSDialogResult.RightButton : IOSDialogResult.LeftButton));
		return dialog;
	}
}

namespace SA.IOSNative.System
{
	public static class SharedApplication
	{
		/// <summary>No other app is installed on this machine: every URL scheme check is false.</summary>
		public static bool CheckUrl(string url)
		{
			Debug.Log("[iOS Native] can open " + url + ": no");
			return false;
		}
	}
}

public class ISN_LocalNotification
{
	public int Id { get; private set; }
	public DateTime Date { get; private set; }
	public string Message { get; private set; }
	public bool UseSound { get; private set; }
	public int Badges { get; private set; }

	public ISN_LocalNotification(int id, DateTime date, string message, bool useSound)
	{
		Id = id;
		Date = date;
		Message = message;
		UseSound = useSound;
	}

	public void SetBadgesNumber(int badges)
	{
		Badges = badges;
	}

	public void Schedule()
	{
		ISN_LocalNotificationsController.Instance.Schedule(this);
	}
}

public class ISN_LocalNotificationsController : Singleton<ISN_LocalNotificationsController>
{
	/// <summary>Stand-in API: the notifications scheduled.</summary>
	public readonly List<ISN_LocalNotification> Scheduled = new List<ISN_LocalNotification>();

	/// <summary>The notification that launched the app: none, the host starts it.</summary>
	public ISN_LocalNotification LaunchNotification { get; private set; }

	public void FetchLaunchNotification()
	{
		LaunchNotification = null;
	}

	internal void Schedule(ISN_LocalNotification notification)
	{
		Scheduled.RemoveAll(n => n.Id == notification.Id);
		Scheduled.Add(notification);
		Debug.Log("[iOS Native] notification #" + notification.Id + " at " + notification.Date + ": " + notification.Message);
	}
}

public class ISN_DeviceGUID
{
	public string Base64String { get; private set; }

	internal ISN_DeviceGUID(byte[] bytes)
	{
		Base64String = Convert.ToBase64String(bytes);
	}
}

public class ISN_Device
{
	static ISN_Device current;

	public ISN_DeviceGUID GUID { get; private set; }

	/// <summary>This machine; its vendor GUID is derived from the machine name.</summary>
	public static ISN_Device CurrentDevice
	{
		get
		{
			if (current == null)
			{
				using (var md5 = MD5.Create())
				{
					current = new ISN_Device { GUID = new ISN_DeviceGUID(md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName))) };
				}
			}
			return current;
		}
	}
}

public class GK_Player
{
	public string Id;
	public string DisplayName;
	public string Alias;
}

public static class GameCenterManager
{
	/// <summary>No Game Center player signs in on this machine.</summary>
	public static GK_Player Player { get { return null; } }
}

namespace SA.iOS.ReplayKit
{
	/// <summary>ReplayKit's recording events; the game records through its own recorder, which raises
	/// nothing here, so these stay silent.</summary>
	public static class ISN_ReplayKit
	{
		public static event Action<SA.Common.Models.Result> ActionRecordStarted = delegate { };
		public static event Action<SA.Common.Models.Result> ActionRecordStoped = delegate { };
	}
}
