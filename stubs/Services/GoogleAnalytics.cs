// Stand-in for the Google Analytics plugin: nothing leaves the machine; events are kept in memory
// (events) so that a test can read what the game sent.
using System.Collections.Generic;

public static class GoogleAnalytics
{
	public static bool tracking = false;
	public static List<string> events = new List<string>();

	public static void StartTracking()
	{
		tracking = true;
	}

	public static void LogEvent(string category, string action, string label)
	{
		events.Add(category + "/" + action + "/" + label);
	}
}
