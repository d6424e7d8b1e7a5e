// Stand-in for Stan's Assets Ultimate Mobile UM_ShareUtility: the native share sheet and mail composer
// are recorded in memory (stand-in API: UM_ShareUtility.Sent) and logged.
using System.Collections.Generic;
using SA.Common;
using UnityEngine;

public static class UM_ShareUtility
{
	/// <summary>Stand-in API: one share or mail handed to the device.</summary>
	public class SentItem
	{
		public string Kind;
		public string Caption;
		public string Message;
		public string Recipients;
		public Texture2D Image;
	}

	public static List<SentItem> Sent { get { return StandIn.Get<List<SentItem>>(); } }

	public static void ShareMedia(string caption, string message, Texture2D texture = null)
	{
		Sent.Add(new SentItem { Kind = "share", Caption = caption, Message = message, Image = texture });
		Debug.Log("[UM share] " + caption + ": " + message + (texture != null ? " (with image)" : ""));
	}

	public static void SendMail(string subject, string body, string recipients)
	{
		Sent.Add(new SentItem { Kind = "mail", Caption = subject, Message = body, Recipients = recipients });
		Debug.Log("[UM mail] to " + recipients + ": " + subject);
	}
}
