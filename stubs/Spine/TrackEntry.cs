// Stand-in for the Spine runtime's TrackEntry: an animation playing (or queued) on a track.
namespace Spine
{
	/// <summary>
	/// Time counts from the entry's start; a queued entry starts once the one before it reaches its delay.
	/// </summary>
	public class TrackEntry
	{
		internal TrackEntry next;
		internal Animation animation;
		internal bool loop;
		internal float delay, time, lastTime = -1f;

		public Animation Animation
		{
			get { return animation; }
		}

		public float Time
		{
			get { return time; }
		}
	}
}
