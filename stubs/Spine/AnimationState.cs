// Stand-in for the Spine runtime's AnimationState: plays animations on tracks and raises their events.
using System;
using System.Collections.Generic;

namespace Spine
{
	public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);

	/// <summary>
	/// Each track plays one entry and may queue more. Update advances the time (times TimeScale),
	/// and raises Event as an event's time is passed.
	/// </summary>
	public class AnimationState
	{
		readonly SkeletonData data;
		readonly List<TrackEntry> tracks = new List<TrackEntry>();
		readonly List<Event> firedEvents = new List<Event>();
		float timeScale = 1f;

		public event EventDelegate Event;

		public AnimationState(SkeletonData data)
		{
			this.data = data;
		}

		public float TimeScale
		{
			get { return timeScale; }
			set { timeScale = value; }
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			return trackIndex < tracks.Count ? tracks[trackIndex] : null;
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			TrackEntry entry = NewEntry(animationName, loop);
			SetCurrent(trackIndex, entry);
			return entry;
		}

		/// <summary>
		/// Queues the animation after the last one on the track; a delay of 0 or less starts it when
		/// the previous animation ends, plus the delay.
		/// </summary>
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			TrackEntry entry = NewEntry(animationName, loop);
			TrackEntry last = GetCurrent(trackIndex);
			if (last == null)
			{
				SetCurrent(trackIndex, entry);
				return entry;
			}
			while (last.next != null)
				last = last.next;
			last.next = entry;
			entry.delay = delay <= 0f ? delay + last.animation.duration : delay;
			return entry;
		}

		public void ClearTrack(int trackIndex)
		{
			SetCurrent(trackIndex, null);
		}

		public void Update(float delta)
		{
			delta *= timeScale;
			for (int i = 0; i < tracks.Count; i++)
			{
				TrackEntry current = tracks[i];
				if (current == null)
					continue;
				current.time += delta;
				float duration = current.animation.duration;
				float last = current.lastTime, time = current.time;
				current.lastTime = time;
				firedEvents.Clear();
				foreach (Timeline timeline in current.animation.timelines)
				{
					if (current.loop && duration > 0f)
						timeline.Apply(null, last < 0f ? last : last % duration, time % duration, firedEvents, 1f);
					else
						timeline.Apply(null, last, time, firedEvents, 1f);
				}
				foreach (Event e in firedEvents)
				{
					if (Event != null && tracks[i] == current)
						Event(this, i, e);
				}
				TrackEntry next = current.next;
				if (next != null && tracks[i] == current && current.time >= next.delay)
				{
					next.time = current.time - next.delay;
					next.lastTime = -1f;
					SetCurrent(i, next);
				}
			}
		}

		TrackEntry NewEntry(string animationName, bool loop)
		{
			Animation animation = data.FindAnimation(animationName);
			if (animation == null)
				throw new ArgumentException("Animation not found: " + animationName);
			return new TrackEntry { animation = animation, loop = loop };
		}

		void SetCurrent(int index, TrackEntry entry)
		{
			while (tracks.Count <= index)
				tracks.Add(null);
			tracks[index] = entry;
		}
	}
}
