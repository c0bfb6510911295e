/// <summary>
/// The game's analytics events, handed to the analytics plugin as category, action and label.
/// </summary>
public class GoogleAnalyticsHelper
{
	/// <summary>
	/// The mission name is the label, so a start and an end of the same mission share a label.
	/// </summary>
	public static void StartMissionEvent(string mission)
	{
		Send("Mission", "Start", mission);
	}

	public static void EndMissionEvent(string mission)
	{
		Send("Mission", "End", mission);
	}

	public static void SummoningEvent(string summonGroup)
	{
		Send("Hero", "Summon", summonGroup);
	}

	public static void CallEvent(string hero)
	{
		Send("Hero", "Call", hero);
	}

	public static void BoostEvent(string hero)
	{
		Send("Hero", "Boost", hero);
	}

	/// <summary>
	/// Events with nothing to name send an empty label.
	/// </summary>
	public static void ViewHeroEvent()
	{
		Send("Hero", "View", string.Empty);
	}

	public static void ExpandInventoryEvent()
	{
		Send("Inventory", "Expand", string.Empty);
	}

	/// <summary>
	/// Every event goes through here, so Constants.ANALYTICS_ENABLED switches all of them off at
	/// once; when it is off, nothing is logged.
	/// </summary>
	private static void Send(string category, string action, string label)
	{
		if(Constants.ANALYTICS_ENABLED)
		{
			GoogleAnalytics.LogEvent(category, action, label);
		}
	}
}
