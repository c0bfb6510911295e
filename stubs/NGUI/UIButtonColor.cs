// Stand-in for NGUI's UIButtonColor: tints the target widget by the button's state (normal, hover,
// pressed, disabled).
using UnityEngine;

/// <summary>
/// Colours a widget according to the state of the button it belongs to.
/// </summary>
public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;

	protected State mState = State.Normal;
	protected UIWidget mWidget;
	Color mDefaultColor;
	bool mInitDone = false;

	/// <summary>
	/// Colour of the normal state; until set it is the target widget's own starting colour.
	/// </summary>
	public Color defaultColor
	{
		get
		{
			if (!mInitDone) OnInit();
			return mDefaultColor;
		}
		set
		{
			if (!mInitDone) OnInit();
			mDefaultColor = value;
		}
	}

	public State state
	{
		get { return mState; }
		set { SetState(value, false); }
	}

	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	protected virtual void OnInit()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		mWidget = tweenTarget.GetComponent<UIWidget>();
		mDefaultColor = mWidget != null ? mWidget.color : Color.white;
	}

	public virtual void SetState(State state, bool instant)
	{
		if (!mInitDone) OnInit();
		mState = state;
		UpdateColor(instant);
	}

	/// <summary>
	/// Gives the target widget the colour of the current state (at once: there is no tween).
	/// </summary>
	public void UpdateColor(bool instant)
	{
		if (!mInitDone) OnInit();
		if (mWidget == null) return;
		switch (mState)
		{
			case State.Hover: mWidget.color = hover; break;
			case State.Pressed: mWidget.color = pressed; break;
			case State.Disabled: mWidget.color = disabledColor; break;
			default: mWidget.color = mDefaultColor; break;
		}
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false);
	}
}
