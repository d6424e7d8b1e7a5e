// Stand-in for the Spine runtime's skeleton data and skeleton (namespace Spine): the animations a
// skeleton knows, with their durations and keyed events. Data read from a Spine JSON export knows
// exactly the animations in it; data without a file (a placeholder asset) knows every animation
// name it is asked for, each lasting DefaultDuration seconds.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Spine
{
	public class SkeletonData
	{
		public const float DefaultDuration = 1f;

		private readonly bool knowsAnyName;

		// Data that knows every animation name asked for.
		public SkeletonData()
		{
			knowsAnyName = true;
		}

		// Data read from a Spine JSON export: each entry of "animations" lasts until its last keyed
		// "time", and its "events" keys ({"time", "name"}) become the events it raises.
		public SkeletonData(string json)
		{
			JObject animations = JObject.Parse(json)["animations"] as JObject;
			if (animations == null)
				return;
			foreach (JProperty entry in animations.Properties())
			{
				float duration = 0f;
				foreach (JToken time in entry.Value.SelectTokens("..time"))
					duration = System.Math.Max(duration, (float)time);
				Animation animation = new Animation(entry.Name, duration);
				if (entry.Value["events"] is JArray events)
					foreach (JToken key in events)
						animation.events.Add(new Event((float?)key["time"] ?? 0f, new EventData((string)key["name"])));
				animation.events.Sort((x, y) => x.Time.CompareTo(y.Time));
				Animations.Add(animation);
			}
		}

		public List<Animation> Animations { get; } = new List<Animation>();

		public Animation FindAnimation(string animationName)
		{
			Animation found = Animations.Find(a => a.Name == animationName);
			if (found == null && knowsAnyName && !string.IsNullOrEmpty(animationName))
			{
				found = new Animation(animationName, DefaultDuration);
				Animations.Add(found);
			}
			return found;
		}
	}

	public class Skeleton
	{
		public Skeleton(SkeletonData data)
		{
			Data = data;
		}

		public SkeletonData Data { get; private set; }
	}
}
