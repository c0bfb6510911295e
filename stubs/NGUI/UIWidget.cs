// Stand-in for NGUI's UIWidget: a rectangle with colour, alpha, depth and size, pivoted at its centre; corners and
// centre are computed from its transform.
using UnityEngine;

/// <summary>
/// Base of everything NGUI draws on screen: sprites, labels, plain widgets.
/// </summary>
public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int depth = 0;
	public int width = 100;
	public int height = 100;

	public override float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	/// <summary>
	/// Corners in world space: bottom-left, top-left, top-right, bottom-right.
	/// </summary>
	public Vector3[] worldCorners
	{
		get
		{
			float x0 = -0.5f * width;
			float y0 = -0.5f * height;
			float x1 = x0 + width;
			float y1 = y0 + height;
			Transform t = transform;
			return new Vector3[] {
				t.TransformPoint(new Vector3(x0, y0, 0f)),
				t.TransformPoint(new Vector3(x0, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y0, 0f)),
			};
		}
	}

	public Vector3 worldCenter
	{
		get
		{
			return transform.TransformPoint(Vector3.zero);
		}
	}

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}
}
