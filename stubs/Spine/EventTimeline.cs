// Stand-in for the Spine runtime's EventTimeline: an animation's events with their times.
using System.Collections.Generic;

namespace Spine
{
	/// <summary>
	/// Frames[i] is the time in seconds of Events[i], in time order.
	/// </summary>
	public class EventTimeline : Timeline
	{
		internal float[] frames;
		internal Event[] events;

		public EventTimeline(int frameCount)
		{
			frames = new float[frameCount];
			events = new Event[frameCount];
		}

		public float[] Frames
		{
			get { return frames; }
		}

		public Event[] Events
		{
			get { return events; }
		}

		public void SetFrame(int frameIndex, Event e)
		{
			frames[frameIndex] = e.Time;
			events[frameIndex] = e;
		}

		/// <summary>
		/// A lastTime after time means the animation looped: the events to the end fire, then those
		/// from the start.
		/// </summary>
		public void Apply(Skeleton skeleton, float lastTime, float time, List<Event> firedEvents, float alpha)
		{
			if (lastTime > time)
			{
				Apply(skeleton, lastTime, float.MaxValue, firedEvents, alpha);
				lastTime = -1f;
			}
			for (int i = 0; i < frames.Length; i++)
			{
				if (frames[i] > lastTime && frames[i] <= time)
					firedEvents.Add(events[i]);
			}
		}
	}
}
