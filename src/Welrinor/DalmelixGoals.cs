/*
 * A config entry that pairs a game id with the levels whose completion triggers a score upload.
 * Both values default to empty rather than null.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Welrinor {
	[Serializable]
	public class DalmelixGoals {
		public DalmelixGoals() {
			GameId = string.Empty;
			LevelGoals = new List<int>();
		}
		public string GameId { get; set; }
		public List<int> LevelGoals { get; set; }
	}
}
