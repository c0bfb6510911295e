// Stand-in for NGUI's UILabel: a widget showing text; no font is drawn, the text is the state.
using UnityEngine;

/// <summary>
/// Text widget.
/// </summary>
public class UILabel : UIWidget
{
	[SerializeField]
	string mText = "";

	public Color effectColor = Color.black;

	/// <summary>
	/// The text shown; null is kept as empty.
	/// </summary>
	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}
