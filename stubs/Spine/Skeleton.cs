// Stand-in for the Spine runtime's Skeleton: one instance of a skeleton's data, with its skin and tint.
using System;

namespace Spine
{
	/// <summary>
	/// Holds the current skin and the tint colour (R, G, B, A) of the whole skeleton.
	/// </summary>
	public class Skeleton
	{
		internal SkeletonData data;
		internal Skin skin;
		internal float r = 1f, g = 1f, b = 1f, a = 1f;

		public Skeleton(SkeletonData data)
		{
			this.data = data;
		}

		public SkeletonData Data
		{
			get { return data; }
		}

		public float A { get { return a; } }

		/// <summary>
		/// Throws when the skeleton has no skin of that name.
		/// </summary>
		public void SetSkin(string skinName)
		{
			Skin newSkin = data.FindSkin(skinName);
			if (newSkin == null)
				throw new ArgumentException("Skin not found: " + skinName);
			skin = newSkin;
		}
	}
}
