// Stand-in for NGUI's UIRect: the base of widgets and panels, with an alpha and an anchor target.
// No anchoring is computed here; the anchor is kept as plain state.
using UnityEngine;

/// <summary>
/// Base of anything NGUI draws: widgets and panels.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
	[SerializeField]
	Transform mAnchor;

	public abstract float alpha { get; set; }

	/// <summary>
	/// Whether the rectangle follows an anchor target.
	/// </summary>
	public bool isAnchored { get { return mAnchor != null; } }

	/// <summary>
	/// Anchors every side to the target; null clears the anchors.
	/// </summary>
	public void SetAnchor(Transform t)
	{
		mAnchor = t;
	}

	public void ResetAnchors()
	{
	}

	public void ResetAndUpdateAnchors()
	{
		ResetAnchors();
	}
}
