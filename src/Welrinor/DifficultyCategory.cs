/*
 * The difficulty grades of a level, easiest first; WelrinorLevelsDifficultyConfig holds the
 * ball-count range of each.
 */
namespace Welrinor {
	public enum DifficultyCategory {
		VeryEasy,
		Easy,
		Medium,
		Hard,
		VeryHard
	}
}
