// Stand-in for Stan's Assets Ultimate Mobile local notifications (UM_NotificationController): schedules
// and cancellations are logged and kept, with the last id, in UMNotifications.json under
// Application.persistentDataPath, so they last across a restart as on a phone (stand-in API:
// Instance.Scheduled, read by each new instance); ids are returned.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using SA.Common.Pattern;
using UnityEngine;

public class UM_NotificationController : Singleton<UM_NotificationController>
{
	/// <summary>Stand-in API: one scheduled local notification.</summary>
	public class ScheduledNotification
	{
		public int Id;
		public string Title;
		public string Message;
		public DateTime FireTime;
	}

	class Stored
	{
		public int LastId;
		public List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();
	}

	Stored stored;

	static string FilePath { get { return Path.Combine(Application.persistentDataPath, "UMNotifications.json"); } }

	Stored State { get { return stored ?? (stored = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Stored>(File.ReadAllText(FilePath)) : new Stored()); } }

	/// <summary>Stand-in API: the notifications scheduled and not cancelled.</summary>
	public List<ScheduledNotification> Scheduled { get { return State.Scheduled; } }

	public int ScheduleLocalNotification(string title, string message, int seconds)
	{
		var notification = new ScheduledNotification { Id = ++State.LastId, Title = title, Message = message, FireTime = DateTime.Now.AddSeconds(seconds) };
		Scheduled.Add(notification);
		File.WriteAllText(FilePath, JsonConvert.SerializeObject(State));
		Debug.Log("[UM notifications] #" + notification.Id + " in " + seconds + " s: " + title + " / " + message);
		return notification.Id;
	}

	public void CancelLocalNotification(int id)
	{
		Scheduled.RemoveAll(n => n.Id == id);
		File.WriteAllText(FilePath, JsonConvert.SerializeObject(State));
		Debug.Log("[UM notifications] cancel #" + id);
	}

}
