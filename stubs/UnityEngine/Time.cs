// Stand-in for Unity's Time: the clocks that Runtime.Frame advances. deltaTime is the frame's seconds times
// timeScale; realtimeSinceStartup is the sum of unscaled frame seconds (the player's clock).
namespace UnityEngine
{
	/// <summary>
	/// Frame time, game time and the time scale.
	/// </summary>
	public static class Time
	{
		public static float timeScale = 1f;

		public static float deltaTime { get; internal set; }

		public static float unscaledDeltaTime { get; internal set; }

		public static float time { get; internal set; }

		public static float unscaledTime { get; internal set; }

		public static float realtimeSinceStartup { get; internal set; }

		public static int frameCount { get; internal set; }

		internal static void Advance(float seconds)
		{
			frameCount++;
			unscaledDeltaTime = seconds;
			deltaTime = seconds * timeScale;
			time += deltaTime;
			unscaledTime += seconds;
			realtimeSinceStartup += seconds;
		}

		internal static void Reset()
		{
			timeScale = 1f;
			deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = 0f;
			frameCount = 0;
		}
	}
}
