// Stand-in for NGUI's UIWidgetContainer, the base of UIGrid and UITable: both lay out their active children on
// Start and again in the Update after repositionNow is set.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A layout of the active children.
/// </summary>
public abstract class UIWidgetContainer : MonoBehaviour
{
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
	/// The active children, in child order.
	/// </summary>
	protected List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (child.gameObject.activeSelf) list.Add(child);
		}
		return list;
	}

	public abstract void Reposition();
}
