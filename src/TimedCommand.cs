/// <summary>
/// An action that fires when its timer runs out, kept in GameManager's command queue. GameManager
/// ticks it through Update, re-arms it when reset is set and drops it once timer is null.
/// </summary>
public class TimedCommand
{
	public CountdownTimer timer;
	public bool reset;

	/// <summary>
	/// Ticks the timer and acts once it has run out.
	/// </summary>
	public virtual void Update()
	{
		if(timer == null)
			return;

		timer.Update();
		if(timer.HasElapsed())
			Execute();
	}

	public virtual void Execute()
	{
	}
}
