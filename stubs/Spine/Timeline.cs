// Stand-in for the Spine runtime's Timeline: the keyed data of an animation (here only events are kept).
using System.Collections.Generic;

namespace Spine
{
	public interface Timeline
	{
		/// <summary>
		/// Applies the keys from lastTime (excluded) to time (included), adding any events fired.
		/// </summary>
		void Apply(Skeleton skeleton, float lastTime, float time, List<Event> firedEvents, float alpha);
	}
}
