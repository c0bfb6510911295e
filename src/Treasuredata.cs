/// <summary>
/// The type of EnemyGroupData.loots; nothing reads an enemy group's treasures.
/// </summary>
public class Treasuredata
{
}
