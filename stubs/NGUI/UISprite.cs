// Stand-in for NGUI's UISprite: a widget showing one named sprite of an atlas. Art is blank, so the
// sprite is only its name.
using UnityEngine;

/// <summary>
/// Sprite widget drawn from an atlas.
/// </summary>
public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;
}
