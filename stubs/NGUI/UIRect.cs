// Stand-in for NGUI's UIRect: the base of widgets and panels, with an alpha. No anchoring is computed here, so the
// anchor calls do nothing.
using UnityEngine;

/// <summary>
/// Base of anything NGUI draws: widgets and panels.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	/// <summary>
	/// Anchors every side to the target; null clears the anchors.
	/// </summary>
	public void SetAnchor(Transform t)
	{
	}

	public void ResetAnchors()
	{
	}

	public void ResetAndUpdateAnchors()
	{
		ResetAnchors();
	}
}
