// Stand-in for NGUI's UITable with its default settings (no column limit, no padding): its active children in
// one row, each cell as wide as its child's widgets.
using UnityEngine;

/// <summary>
/// Arranges children of different sizes in a table.
/// </summary>
public class UITable : UIWidgetContainer
{
	/// <summary>
	/// Places the children left to right in one row, each as wide as its widgets, with each child's top-left
	/// corner at its cell's top-left corner.
	/// </summary>
	public override void Reposition()
	{
		float x = 0f;
		foreach (Transform t in GetChildList())
		{
			Vector4 b = GetBounds(t);
			t.localPosition = new Vector3(x - b.x, -b.w, t.localPosition.z);
			x += b.z - b.x;
		}
	}

	/// <summary>
	/// The rectangle covered by the active widgets under t, in t's own space: min x, min y, max x, max y.
	/// </summary>
	static Vector4 GetBounds(Transform t)
	{
		Vector4 b = Vector4.zero;
		bool found = false;
		foreach (UIWidget w in t.GetComponentsInChildren<UIWidget>())
		{
			foreach (Vector3 corner in w.worldCorners)
			{
				Vector3 p = t.InverseTransformPoint(corner);
				if (!found)
				{
					b = new Vector4(p.x, p.y, p.x, p.y);
					found = true;
				}
				else
				{
					b = new Vector4(Mathf.Min(b.x, p.x), Mathf.Min(b.y, p.y), Mathf.Max(b.z, p.x), Mathf.Max(b.w, p.y));
				}
			}
		}
		return b;
	}
}
