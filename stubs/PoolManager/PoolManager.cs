// Stand-in for PoolManager's PoolManager: the spawn pools of the scene by name.
using System.Collections.Generic;

namespace PathologicalGames
{
	/// <summary>
	/// Each SpawnPool adds itself to Pools under its poolName when it wakes and leaves when destroyed.
	/// </summary>
	public static class PoolManager
	{
		public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
	}
}
