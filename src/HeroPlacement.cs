/// <summary>
/// Where a hero is: nowhere yet, on the bench, in the active party or away on a raid.
/// </summary>
public enum HeroPlacement
{
	NONE,
	BENCH,
	PARTY,
	RAID
}
