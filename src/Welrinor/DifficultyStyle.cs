/*
 * Holds one difficulty grade's ball-count bounds and scales both of them by a factor that grows
 * with the average winning result.
 */
namespace Welrinor
{
    public class DifficultyStyle
    {
        public DifficultyCategory category;

        public int minBalls;

        public int maxBalls;

        public float multiplier;

        public DifficultyStyle(DifficultyCategory category, int minBalls, int maxBalls, float multiplier)
        {
            this.category = category;
            this.minBalls = minBalls;
            this.maxBalls = maxBalls;
            this.multiplier = multiplier;
        }

        public Interval GetRange(int avgWinBalls)
        {
            // Example: multiplier 0.015 and avgWinBalls 20 give 1.3, so bounds 0 and 4 become 0
            // and 5.2; negative bounds grow more negative.
            float num = 1f + multiplier * (float)avgWinBalls;
            return new Interval((float)this.minBalls * num, (float)this.maxBalls * num);
        }
    }
}
