// Stand-in for NGUI's EventDelegate: a callback kept in a list (UIButton.onClick) and run on the event.
using System.Collections.Generic;

/// <summary>
/// One callback of an NGUI event list.
/// </summary>
public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public bool Execute()
	{
		if (mCallback == null) return false;
		mCallback();
		return true;
	}

	/// <summary>
	/// Runs every callback of the list in order.
	/// </summary>
	static public void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in new List<EventDelegate>(list))
		{
			if (del != null) del.Execute();
		}
	}
}
