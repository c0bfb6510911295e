// Stand-in for NGUI's NGUITools: adding children, activating and destroying objects the NGUI way.
using UnityEngine;

/// <summary>
/// Helpers for object trees.
/// </summary>
static public class NGUITools
{
	/// <summary>
	/// A copy of prefab made a child of parent, at local position zero, scale one.
	/// </summary>
	static public GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		return go;
	}

	/// <summary>
	/// Activates or deactivates the object. Activating also activates the children when all of them
	/// are inactive (the older nested scheme NGUI keeps compatibility with), down the tree.
	/// </summary>
	static public void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		if (state) Activate(go.transform);
		else SetActiveSelf(go, false);
	}

	static void Activate(Transform t)
	{
		SetActiveSelf(t.gameObject, true);
		for (int i = 0; i < t.childCount; ++i)
		{
			if (t.GetChild(i).gameObject.activeSelf) return;
		}
		for (int i = 0; i < t.childCount; ++i)
		{
			Activate(t.GetChild(i));
		}
	}

	static public void SetActiveSelf(GameObject go, bool state)
	{
		if (go.activeSelf != state) go.SetActive(state);
	}

	static public bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	/// <summary>
	/// Destroys the object (a GameObject), first taking it off its parent, so grids and tables no longer count it.
	/// </summary>
	static public void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = (GameObject)obj;
		go.transform.parent = null;
		Object.Destroy(go);
	}
}
