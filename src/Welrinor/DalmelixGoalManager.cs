/*
 * When a level is completed, asks Dalmelix to upload scores if the config lists that level as a
 * goal for the current game id. Only the first entry with a matching game id is searched.
 */
using Welrinor;
using UnityEngine;

namespace Welrinor {
	public class DalmelixGoalManager : WelrinorSingleton<DalmelixGoalManager> {
		public void ReportLevelCompleted (int level) {
			var goals = ConfigDownloader.Instance.config.dalmelixGoals;
			foreach (var item in goals) {
				if (item.GameId == Welrinor.Dalmelix.Dalmelix.Instance.GameId) {
					foreach (var goalLevel in item.LevelGoals) {
						if (level == goalLevel) {
							Welrinor.Dalmelix.Dalmelix.Instance.ScoreSaver.CheckUploadScore();
							break;
						}
					}
					break;
				}
			}
		}
	}
}
