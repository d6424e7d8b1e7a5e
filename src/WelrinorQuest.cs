/*
 * Describes one daily quest window measured in unbiased time, running from 04:00 to 04:00 the next
 * day. It holds the tasks, the reward and whether that reward was claimed. ToString returns it as
 * JSON, the form the manager saves.
 */
using System.Collections.Generic;
using System;
using Welrinor;

	public class WelrinorQuest {
		public WelrinorQuest() {
			// If now is 02:30, today's 04:00 is still ahead, so the window runs from yesterday
			// 04:00 to today 04:00. If now is 10:00, it runs from today 04:00 to tomorrow 04:00.
			start = UnbiasedTime.Instance.Now ().Date.AddHours (4);
			if (UnbiasedTime.Instance.Now () < start) {
				end = start;
				start = end.AddHours (-24);
			} else {
				end = start.AddHours (24);
			}
			tasks = new List<WelrinorQuestTask> ();
		}

		public DateTime start;
		public DateTime end;
		public List<WelrinorQuestTask> tasks { get; set; }
        public GiftManager.GiftReward reward { get; set; }
 	
		public bool IsAwarded { get; set; }

		/// <summary>
		/// Both bounds are strict, so the quest is inactive at the exact start or end instant.
		/// </summary>
		public bool IsActive () {
			return start < UnbiasedTime.Instance.Now() && UnbiasedTime.Instance.Now () < end;
		}

		public TimeSpan GetTimeRemaining () {
			return end - UnbiasedTime.Instance.Now ();
		}

		public bool IsCompleted () {
			foreach (var task in tasks) {
				if (!task.IsCompleted ()) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Adds count to every task with this type and identifier. The counter can pass endCounter,
		/// for example 310 out of 300.
		/// </summary>
		public void UpdateTask (WelrinorQuestType type, string identifier, int count = 1) {
			foreach (var task in tasks) {
				if (task.type == type && task.identifier == identifier) {
					task.counter += count;
				}
			}
		}

		public override string ToString ()
		{
			return Welrinor.WelrinorJsonConvert.Serialize (this);
		}
	}
