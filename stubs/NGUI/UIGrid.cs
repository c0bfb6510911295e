// Stand-in for NGUI's UIGrid: lays its active children out in fixed-size cells, row after row (or
// column after column), in child order or sorted by name.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Arranges children on a grid of equal cells.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public enum Sorting
	{
		None,
		Alphabetic,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public bool repositionNow = false;

	protected virtual void Start()
	{
		Reposition();
	}

	protected virtual void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>
	/// The children that take a cell, in layout order.
	/// </summary>
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf) list.Add(child);
		}
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.Compare(a.name, b.name));
		return list;
	}

	/// <summary>
	/// Puts each child at its cell: the first at the origin, then cellWidth to the right and cellHeight
	/// down, maxPerLine to a line (0: one line).
	/// </summary>
	public virtual void Reposition()
	{
		int x = 0;
		int y = 0;
		foreach (Transform t in GetChildList())
		{
			float z = t.localPosition.z;
			t.localPosition = (arrangement == Arrangement.Horizontal) ?
				new Vector3(cellWidth * x, -cellHeight * y, z) :
				new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
