// Stand-in for the Spine runtime's EventData: an event's name and default values in the skeleton data.
namespace Spine
{
	/// <summary>
	/// One named event of a skeleton, such as "Punch" or "Sound".
	/// </summary>
	public class EventData
	{
		internal string name;

		public EventData(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get { return name; }
		}
	}
}
