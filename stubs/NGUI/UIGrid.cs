// Stand-in for NGUI's UIGrid with its default settings: its active children in one row of 200-wide cells, in
// child order.
using UnityEngine;

/// <summary>
/// Arranges children on a grid of equal cells.
/// </summary>
public class UIGrid : UIWidgetContainer
{
	/// <summary>
	/// Puts each child at its cell: the first at the origin, each next one 200 to the right.
	/// </summary>
	public override void Reposition()
	{
		int x = 0;
		foreach (Transform t in GetChildList())
		{
			t.localPosition = new Vector3(200f * x++, 0f, t.localPosition.z);
		}
	}
}
