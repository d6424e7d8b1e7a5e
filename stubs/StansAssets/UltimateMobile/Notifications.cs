// Stand-in for Stan's Assets Ultimate Mobile local notifications (UM_NotificationController): schedules
// and cancellations are kept in memory (stand-in API: Instance.Scheduled) and logged; ids are returned.
using System;
using System.Collections.Generic;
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

	/// <summary>Stand-in API: the notifications scheduled and not cancelled.</summary>
	public readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();

	int lastId;

	public int ScheduleLocalNotification(string title, string message, int seconds)
	{
		var notification = new ScheduledNotification { Id = ++lastId, Title = title, Message = message, FireTime = DateTime.Now.AddSeconds(seconds) };
		Scheduled.Add(notification);
		Debug.Log("[UM notifications] #" + notification.Id + " in " + seconds + " s: " + title + " / " + message);
		return notification.Id;
	}

	public void CancelLocalNotification(int id)
	{
		Scheduled.RemoveAll(n => n.Id == id);
		Debug.Log("[UM notifications] cancel #" + id);
	}

}
