using UnityEngine;

namespace TreeExtensions
{
	/// <summary>
	/// Lookups over a transform's tree of children.
	/// </summary>
	public static class TransformTreeExtensions
	{
		/// <summary>
		/// The first descendant with the given name, searched depth first; null when there is none.
		/// </summary>
		public static Transform FindInTree(this Transform root, string name)
		{
			foreach(Transform child in root)
			{
				if(child.name == name)
					return child;
				Transform found = child.FindInTree(name);
				if(found != null)
					return found;
			}
			return null;
		}
	}
}
