// Stand-in for the Spine runtime's SkeletonData: the skins, animations and events of a skeleton.
using System.Collections.Generic;

namespace Spine
{
	/// <summary>
	/// Read from a placeholder skeleton file by SkeletonDataAsset.
	/// </summary>
	public class SkeletonData
	{
		internal List<Skin> skins = new List<Skin>();
		internal List<EventData> events = new List<EventData>();
		internal List<Animation> animations = new List<Animation>();

		/// <summary>
		/// Null when there is no skin of that name.
		/// </summary>
		public Skin FindSkin(string skinName)
		{
			return skins.Find(s => s.name == skinName);
		}

		public EventData FindEvent(string eventDataName)
		{
			return events.Find(e => e.name == eventDataName);
		}

		/// <summary>
		/// Null when there is no animation of that name.
		/// </summary>
		public Animation FindAnimation(string animationName)
		{
			return animations.Find(a => a.name == animationName);
		}
	}
}
