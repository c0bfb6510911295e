// Stand-in for NGUI's UIWidget: a rectangle with colour, alpha, depth, size and pivot; corners and centre
// are computed from its transform.
using UnityEngine;

/// <summary>
/// Base of everything NGUI draws on screen: sprites, labels, plain widgets.
/// </summary>
public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int depth = 0;
	public int width = 100;
	public int height = 100;

	public override float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	/// <summary>
	/// Where the pivot sits inside the rectangle: 0..1 from the left and from the bottom.
	/// </summary>
	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)pivot;
			return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
		}
	}

	/// <summary>
	/// Corners in world space: bottom-left, top-left, top-right, bottom-right.
	/// </summary>
	public Vector3[] worldCorners
	{
		get
		{
			Vector2 offset = pivotOffset;
			float x0 = -offset.x * width;
			float y0 = -offset.y * height;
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
			Vector2 offset = pivotOffset;
			return transform.TransformPoint(new Vector3((0.5f - offset.x) * width, (0.5f - offset.y) * height, 0f));
		}
	}

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}
}
