// Stand-in for NGUI's UIButton: a button whose click runs its onClick list; sprites are names only.
// A disabled button's collider is off, so it takes no touch at all (see UICamera).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Clickable button with state colours.
/// </summary>
public class UIButton : UIButtonColor
{
	public string normalSprite;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField]
	bool mColliderEnabled = true;

	/// <summary>
	/// Whether the button takes touches (in NGUI: whether its collider is on).
	/// </summary>
	public override bool isEnabled
	{
		get { return enabled && mColliderEnabled; }
		set
		{
			if (isEnabled == value) return;
			mColliderEnabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	protected virtual void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}
