/// <summary>
/// One treasure of an enemy group: the item's name, how many and the chance to get it.
/// </summary>
public class Treasuredata
{
	public string name;
	public float count;
	public float chance;
}
