// Stand-in for NGUI's UIAtlas: the list of sprites an atlas holds, looked up by name.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A set of named sprites.
/// </summary>
public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	/// <summary>
	/// The entry of that name, or null when the atlas has none.
	/// </summary>
	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData data in spriteList)
		{
			if (data.name == name) return data;
		}
		return null;
	}
}
