// Stand-in for the Spine runtime's Animation: a named animation, its length and its timelines.
using System.Collections.Generic;

namespace Spine
{
	/// <summary>
	/// An animation of the skeleton data; its events are in an EventTimeline among the timelines.
	/// </summary>
	public class Animation
	{
		internal string name;
		internal List<Timeline> timelines;
		internal float duration;

		public Animation(string name, List<Timeline> timelines, float duration)
		{
			this.name = name;
			this.timelines = timelines;
			this.duration = duration;
		}

		public string Name
		{
			get { return name; }
		}

		public float Duration
		{
			get { return duration; }
		}
	}
}
