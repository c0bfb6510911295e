/// <summary>
/// Boss type of a stage's last encounter; NONE marks a stage without a boss.
/// </summary>
public enum BossEncounter
{
	NONE,
	MINI_BOSS,
	NORMAL,
	SUPER_BOSS
}
