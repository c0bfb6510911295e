// Stand-in for NGUI's UIPanel: the container that draws the widgets under it; here only its alpha.
using UnityEngine;

/// <summary>
/// Groups widgets and fades them together.
/// </summary>
public class UIPanel : UIRect
{
	[SerializeField]
	float mAlpha = 1f;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}
}
