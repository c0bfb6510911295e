// Stand-in for the prefab assets that Resources.Load finds under Prefabs/: each is built from a short
// description as an asset (outside the scene), wired like a scene object.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the prefab for a Resources path, or null.
/// </summary>
public static class Prefabs
{
	public static GameObject Load(string path)
	{
		return null;
	}
}
