// Stand-in for the Spine runtime's animation state (namespace Spine): tracks of animations that
// advance by the time they are updated with, play on when looped, hand over to queued animations,
// and raise Complete at the end of each play and Event for the keyed events they pass. Nothing is
// posed or drawn.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class AnimationState
	{
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);

		public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

		private readonly SkeletonData data;
		private readonly List<TrackEntry> tracks = new List<TrackEntry>();

		internal AnimationState(SkeletonData data)
		{
			this.data = data;
		}

		public float TimeScale { get; set; } = 1f;

		public event TrackEntryDelegate Complete;

		public event TrackEntryEventDelegate Event;

		public TrackEntry GetCurrent(int trackIndex)
		{
			return trackIndex < tracks.Count ? tracks[trackIndex] : null;
		}

		// Replaces what the track plays (and what was queued on it) at once.
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			TrackEntry entry = new TrackEntry(Find(animationName), trackIndex, loop);
			while (tracks.Count <= trackIndex)
				tracks.Add(null);
			tracks[trackIndex] = entry;
			return entry;
		}

		// Queues an animation after the last one on the track. A delay of 0 or less counts from the
		// end of that animation (of its current loop when it loops); a positive one from its start.
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			TrackEntry last = GetCurrent(trackIndex);
			if (last == null)
				return SetAnimation(trackIndex, animationName, loop);
			while (last.next != null)
				last = last.next;
			TrackEntry entry = new TrackEntry(Find(animationName), trackIndex, loop);
			if (delay <= 0f)
			{
				float duration = last.animation.Duration;
				if (duration <= 0f)
					delay += last.TrackTime;
				else if (last.Loop)
					delay += duration * (1 + (int)(last.TrackTime / duration));
				else
					delay += Math.Max(duration, last.TrackTime);
			}
			entry.Delay = delay;
			last.next = entry;
			return entry;
		}

		public void Update(float delta)
		{
			delta *= TimeScale;
			for (int i = 0; i < tracks.Count; i++)
			{
				TrackEntry current = tracks[i];
				if (current == null || delta <= 0f)
					continue;
				float last = current.TrackTime;
				current.TrackTime += delta;
				Fire(current, last, current.TrackTime);
				TrackEntry next = current.next;
				if (tracks[i] != current || next == null || current.TrackTime < next.Delay)
					continue;
				tracks[i] = next;
				current.next = null;
				next.TrackTime = current.TrackTime - next.Delay;
				if (next.TrackTime > 0f)
					Fire(next, 0f, next.TrackTime);
			}
		}

		private Animation Find(string animationName)
		{
			Animation animation = data.FindAnimation(animationName);
			if (animation == null)
				throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
			return animation;
		}

		// Raises what the entry passes between two track times: its events (an event at the very
		// start of a play is included) and Complete at the end of each play.
		private void Fire(TrackEntry entry, float from, float to)
		{
			float duration = entry.animation.Duration;
			if (duration <= 0f)
			{
				if (entry.Loop || from <= 0f)
					RaiseComplete(entry);
				return;
			}
			if (!entry.Loop && from >= duration)
				return;
			for (int play = (int)Math.Floor(from / duration), n = 0; n < 10000; play++, n++)
			{
				float start = play * duration, end = start + duration;
				float a = Math.Max(from, start) - start, b = Math.Min(to, end) - start;
				foreach (Event e in entry.animation.events)
				{
					if ((from <= start ? e.Time >= a : e.Time > a) && e.Time <= b && Event != null)
					{
						Event(entry, e);
						if (GetCurrent(entry.TrackIndex) != entry)
							return;
					}
				}
				if (to >= end)
				{
					RaiseComplete(entry);
					if (GetCurrent(entry.TrackIndex) != entry)
						return;
				}
				if (!entry.Loop || to <= end)
					return;
			}
		}

		private void RaiseComplete(TrackEntry entry)
		{
			if (Complete != null)
				Complete(entry);
		}
	}

	public class TrackEntry
	{
		public Animation animation;
		internal TrackEntry next;

		internal TrackEntry(Animation animation, int trackIndex, bool loop)
		{
			this.animation = animation;
			TrackIndex = trackIndex;
			Loop = loop;
		}

		public Animation Animation { get { return animation; } }

		public int TrackIndex { get; private set; }

		public bool Loop { get; set; }

		public float Delay { get; set; }

		// Seconds this entry has played (its animation time is this modulo the duration when looping).
		public float TrackTime { get; set; }
	}

	public class Animation
	{
		public string name;
		internal readonly List<Event> events = new List<Event>();

		public Animation(string name, float duration)
		{
			this.name = name;
			Duration = duration;
		}

		public string Name { get { return name; } }

		public float Duration { get; set; }
	}

	public class Event
	{
		public Event(float time, EventData data)
		{
			Time = time;
			Data = data;
		}

		public EventData Data { get; private set; }

		public float Time { get; private set; }
	}

	public class EventData
	{
		public EventData(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}
