/*
 * Random picks on top of UnityEngine.Random, so a seed set there also fixes these. A weightage is a
 * percentage: getRandomWeightageBool(30) is true about three times in ten. A pick from an empty or
 * missing collection gives the type's default value.
 */
using System.Collections.Generic;

namespace Welrinor {
	public static class WelrinorRandom {
		public static bool getRandomBool() {
			return UnityEngine.Random.Range(0, 2) == 1;
		}

		public static bool getRandomWeightageBool(float percent) {
			return UnityEngine.Random.Range(0f, 100f) < percent;
		}

		public static T pickRandom<T>(params T[] items) {
			if (items == null || items.Length == 0) {
				return default(T);
			}
			return items[UnityEngine.Random.Range(0, items.Length)];
		}

		public static T pickRandom<T>(List<T> items) {
			return pickRandom(items, int.MaxValue);
		}

		/// <summary>
		/// Picks among the first maxCount items only, e.g. the first ten of a long friends list.
		/// </summary>
		public static T pickRandom<T>(List<T> items, int maxCount) {
			if (items == null || items.Count == 0 || maxCount <= 0) {
				return default(T);
			}
			return items[UnityEngine.Random.Range(0, System.Math.Min(items.Count, maxCount))];
		}
	}
}
