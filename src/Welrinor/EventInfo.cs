/*
 * Holds one event's schedule in seconds. nextHit starts at the unbiased UTC time plus initialTime.
 */
using System;

namespace Welrinor
{

	public class EventInfo
	{
		public EventInfo(float initialTime, float lifeTime)
		{
			this.lifeTime = lifeTime;
			this.initialTime = initialTime;
			this.nextHit = GetNow().AddSeconds(initialTime);
		}

		public float lifeTime { set; get; }

		public float initialTime { set; get; }

		public DateTime nextHit { set; get; }

		private DateTime GetNow()
		{
			return UnbiasedTime.Instance.UtcNow();
		}
	}
}
