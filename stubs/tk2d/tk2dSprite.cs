// Stand-in for 2D Toolkit's tk2dSprite: a sprite from a sprite collection, with its tint, scale and sorting order.
using UnityEngine;

/// <summary>
/// Plain state: blank art shows nothing, so a sprite is its id in the collection and its settings.
/// </summary>
public class tk2dSprite : MonoBehaviour
{
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public int spriteId;
	public int SortingOrder;
	public tk2dSpriteCollectionData Collection = new tk2dSpriteCollectionData();

	/// <summary>
	/// Shows the sprite of that name; sprites are only names, so a new name joins the collection.
	/// </summary>
	public bool SetSprite(string spriteName)
	{
		spriteId = Collection.spriteNames.IndexOf(spriteName);
		if (spriteId < 0)
		{
			Collection.spriteNames.Add(spriteName);
			spriteId = Collection.spriteNames.Count - 1;
		}
		return true;
	}
}
