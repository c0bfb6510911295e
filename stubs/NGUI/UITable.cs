// Stand-in for NGUI's UITable: lays its active children out in rows of `columns`, each cell as wide
// as its column's widest child and as tall as its row's tallest, measured from their widgets.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Arranges children of different sizes in a table.
/// </summary>
public class UITable : MonoBehaviour
{
	public int columns = 0;
	public Vector2 padding = Vector2.zero;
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

	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf) list.Add(child);
		}
		return list;
	}

	/// <summary>
	/// Places the children left to right, top to bottom, with each child's top-left corner at its cell's
	/// top-left corner plus the padding.
	/// </summary>
	public virtual void Reposition()
	{
		List<Transform> list = GetChildList();
		int cols = columns > 0 ? columns : list.Count;
		int rows = cols > 0 ? (list.Count + cols - 1) / cols : 0;
		Vector4[] bounds = new Vector4[list.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[rows];

		for (int i = 0; i < list.Count; ++i)
		{
			bounds[i] = GetBounds(list[i]);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].z - bounds[i].x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].w - bounds[i].y);
		}

		float xOffset = 0f;
		float yOffset = 0f;
		for (int i = 0; i < list.Count; ++i)
		{
			Transform t = list[i];
			float z = t.localPosition.z;
			t.localPosition = new Vector3(xOffset - bounds[i].x + padding.x, -yOffset - bounds[i].w - padding.y, z);
			xOffset += colWidth[i % cols] + padding.x * 2f;
			if ((i + 1) % cols == 0)
			{
				xOffset = 0f;
				yOffset += rowHeight[i / cols] + padding.y * 2f;
			}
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
