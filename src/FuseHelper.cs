/// <summary>
/// The game's side of the ads SDK: preloads an ad zone so that an ad could show without a wait.
/// </summary>
public class FuseHelper : Singleton<FuseHelper>
{
	public void PreloadAd(string zoneId)
	{
		FuseSDK.PreloadAdForZoneID(zoneId);
	}
}
