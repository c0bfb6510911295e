using UnityEngine;

/// <summary>
/// Counts down a duration, ticked by its owner's Update. A game-time timer counts Time.deltaTime, so
/// it follows the speed buttons and stops at timeScale 0. A real-time timer counts
/// GameManager.realtimeSinceStartup, which runs on while timeScale is 0; it registers itself in
/// GameManager.timers so that GameManager.Pause and Resume reach it.
/// </summary>
public class CountdownTimer
{
	private float duration;
	private float elapsed;
	private bool realTime;
	private bool paused;
	private float lastTime;

	public CountdownTimer(float duration, bool realTime = false)
	{
		this.duration = duration;
		this.realTime = realTime;
		if(realTime)
		{
			lastTime = GameManager.Instance.realtimeSinceStartup;
			GameManager.Instance.timers.Add(this);
		}
	}

	public void Update()
	{
		if(paused)
			return;

		if(realTime)
		{
			float now = GameManager.Instance.realtimeSinceStartup;
			elapsed += now - lastTime;
			lastTime = now;
		}
		else
		{
			elapsed += Time.deltaTime;
		}
	}

	public bool HasElapsed()
	{
		return elapsed >= duration;
	}

	public void Reset()
	{
		elapsed = 0;
		if(realTime)
			lastTime = GameManager.Instance.realtimeSinceStartup;
	}

	public void Reset(float duration)
	{
		this.duration = duration;
		Reset();
	}

	public float GetDuration()
	{
		return duration;
	}

	public float GetRemainingTime()
	{
		return Mathf.Max(0, duration - elapsed);
	}

	/// <summary>
	/// Counts the given seconds as already passed, e.g. time spent away from the game.
	/// </summary>
	public void AddTime(float time)
	{
		elapsed += time;
	}

	public void Pause()
	{
		// A real-time timer takes in the time up to now, so the paused span is all that is left out.
		if(realTime)
			Update();
		paused = true;
	}

	public void Resume()
	{
		paused = false;
		if(realTime)
			lastTime = GameManager.Instance.realtimeSinceStartup;
	}
}
