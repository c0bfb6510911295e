// Stand-in for the Fuse ads SDK: an ad zone can be preloaded (remembered in preloadedZones); no ad
// is ever shown.
using System.Collections.Generic;

public static class FuseSDK
{
	public static List<string> preloadedZones = new List<string>();

	public static void PreloadAdForZoneID(string zoneId)
	{
		if(!preloadedZones.Contains(zoneId))
		{
			preloadedZones.Add(zoneId);
		}
	}
}
