/*
 * Converts between Unity's clocks and Unix-epoch milliseconds.
 */
using System;
using UnityEngine;

namespace Welrinor {
	public class WelrinorTime {
		
		/// <summary>
		/// Time.realtimeSinceStartup keeps advancing while Time.timeScale is zero, and Time.time
		/// does not.
		/// </summary>
		public static float getTime(bool timeScaleIndependent = false) {
			//A Timescale independent time
			return timeScaleIndependent ? Time.realtimeSinceStartup : Time.time;
		}
			
		public static DateTime FromUnixTime(double unixMs) {
			DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			// For example, 1000 gives one second after midnight, 1 January 1970, UTC.
			return epoch.AddMilliseconds(unixMs);
		}
			
		public static double ToUnixTime(DateTime date) {
			DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			// Converts to UTC first, so local and UTC values for the same moment give the same
			// number; the result is rounded to whole milliseconds.
			return Convert.ToInt64((date.ToUniversalTime() - epoch).TotalMilliseconds);
		}
	}
}
