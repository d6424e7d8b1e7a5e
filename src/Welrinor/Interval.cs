/*
 * A range of ball counts, from min to max.
 */
namespace Welrinor {
	public class Interval {
		public float min;
		public float max;

		public Interval(float min, float max) {
			this.min = min;
			this.max = max;
		}
	}
}
