// Stand-in for the Spine runtime's Event: one keyed event of an animation, with its values.
namespace Spine
{
	/// <summary>
	/// Fired by AnimationState when the animation passes Time.
	/// </summary>
	public class Event
	{
		public EventData Data;
		public float Time;
		public int Int;
		public string String;

		public Event(float time, EventData data)
		{
			Time = time;
			Data = data;
		}
	}
}
