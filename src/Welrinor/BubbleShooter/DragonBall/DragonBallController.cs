/*
 * Supplies random intervals, random ball types and stone-bubble copies through a static Instance
 * set in Awake, so callers must run after this object's Awake. MDragonBall holds the ball type for
 * subclasses.
 */
using UnityEngine;

namespace Welrinor.BubbleShooter.DragonBall
{
	public class DragonBallController: MonoBehaviour
	{
		private Bubble loadedBubble;
		public GameObject StoneBubble;
		public GameObject ColorBubble;
		private const int Min_Interval = 2;
		private const int Max_Interval = 3;
		private int interval;
		public static DragonBallController Instance;
		void Awake()
		{
			Instance = this;
		}
		public int SelectInterval()
		{
			interval = UnityEngine.Random.Range(Min_Interval, Max_Interval + 1);
			return interval;
		}
		public BallType GetBallType()
		{
			// The int overload of Random.Range excludes its upper bound, so this yields 1 up to
			// the number of BallType values; with four values that is 1 to 4.
			return (BallType)UnityEngine.Random.Range(1, System.Enum.GetValues(typeof(BallType)).Length + 1);
		}
		public GameObject GetDragonBubble()
		{
			// Each call creates a new copy of the StoneBubble prefab.
			return Instantiate(StoneBubble);
		}
	}
	public class MDragonBall
	{
		protected BallType ballType;
	}
}
