// Stand-in for 2D Toolkit's tk2dSpriteCollectionData: the sprites a tk2dSprite can show, here by name only.
using System.Collections.Generic;

/// <summary>
/// A sprite's id is its index in spriteNames.
/// </summary>
[System.Serializable]
public class tk2dSpriteCollectionData
{
	public List<string> spriteNames = new List<string>();

	public int Count
	{
		get { return spriteNames.Count; }
	}
}
