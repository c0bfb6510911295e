// Stand-in for Unity's Debug: each message is one line on Console.Out ("[Warning] "/"[Error] " before those)
// and goes to the onLog event so the player and tests can read the game's messages.
using System;

namespace UnityEngine
{
	/// <summary>
	/// The game's log.
	/// </summary>
	public static class Debug
	{
		public static event Action<string> onLog;

		public static void Log(object message)
		{
			Write("", message);
		}

		public static void LogWarning(object message)
		{
			Write("[Warning] ", message);
		}

		public static void LogError(object message)
		{
			Write("[Error] ", message);
		}

		/// The exception and where it was thrown, on one line.
		public static void LogException(Exception exception)
		{
			string[] lines = exception.ToString().Split('\n');
			Write("[Error] ", lines[0].Trim() + (lines.Length > 1 ? " " + lines[1].Trim() : ""));
		}

		static void Write(string prefix, object message)
		{
			string line = prefix + message;
			Console.Out.WriteLine(line);
			if (onLog != null)
				onLog(line);
		}
	}
}
