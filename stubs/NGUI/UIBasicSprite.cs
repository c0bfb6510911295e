// Stand-in for NGUI's UIBasicSprite: the fill amount and draw region shared by sprites and textures.
using UnityEngine;

/// <summary>
/// A widget that draws an image, possibly filled or cut to a region.
/// </summary>
public class UIBasicSprite : UIWidget
{
	[SerializeField]
	float mFillAmount = 1f;

	/// <summary>
	/// Part of a filled sprite that shows, 0..1.
	/// </summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	/// <summary>
	/// Part of the rectangle drawn: x, y of the lower-left and z, w of the upper-right corner, 0..1.
	/// </summary>
	public Vector4 drawRegion = new Vector4(0f, 0f, 1f, 1f);
}
