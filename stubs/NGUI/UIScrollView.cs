// Stand-in for NGUI's UIScrollView: a dragged, clipped view. The console player shows every entry and
// never drags, so the content is always at its starting place.
using UnityEngine;

/// <summary>
/// Scrollable view of a panel's contents.
/// </summary>
public class UIScrollView : MonoBehaviour
{
	/// <summary>
	/// Returns the content to its starting place; it never leaves it here.
	/// </summary>
	public void ResetPosition()
	{
	}
}
