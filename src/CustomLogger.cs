using UnityEngine;

/// <summary>
/// Tagged log lines for the battle and the sound players.
/// </summary>
public class CustomLogger
{
	public static void LogBattle(string message)
	{
		Debug.Log("[Battle] " + message);
	}

	public static void LogSoundError(string message)
	{
		Debug.LogWarning("[Sound] " + message);
	}
}
