using System.Collections.Generic;

/// <summary>
/// Runtime form of a StageData, built by EnemyFactory.GetStage: its enemies split into a normal and
/// a boss list (hpPercentage above 1), each sorted ascending by chance with its chances beside it.
/// </summary>
public class Stage
{
	public string name;
	public string background;
	public List<Enemy> normalEnemies;
	public List<Enemy> bossEnemies;
	public List<int> normalChances;
	public List<int> bossChances;
	public int maxNormalProb;
	public int maxBossProb;
}
