// Stand-in for the Spine runtime's Skin: a named set of attachments (here only the name).
namespace Spine
{
	public class Skin
	{
		internal string name;

		public Skin(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get { return name; }
		}
	}
}
