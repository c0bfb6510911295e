// Stand-in for NGUI's UIEventListener: per-object delegates for the touch events that UICamera sends.
using UnityEngine;

/// <summary>
/// Lets code hook an object's press, click and hover without writing a script for it.
/// </summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public BoolDelegate onHover;

	/// <summary>
	/// Whether any delegate is set.
	/// </summary>
	public bool hasHandler { get { return onClick != null || onPress != null || onHover != null; } }

	void OnClick()
	{
		if (onClick != null) onClick(gameObject);
	}

	void OnPress(bool isPressed)
	{
		if (onPress != null) onPress(gameObject, isPressed);
	}

	void OnHover(bool isOver)
	{
		if (onHover != null) onHover(gameObject, isOver);
	}

	/// <summary>
	/// The listener on that object, added if missing.
	/// </summary>
	static public UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}
