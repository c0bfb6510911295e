// Stand-in for PoolManager's PrefabPool: one prefab of a SpawnPool with its spawned and despawned instances.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	/// <summary>
	/// Despawned instances wait, inactive under the pool, to be spawned again.
	/// </summary>
	public class PrefabPool
	{
		public Transform prefab;
		public List<Transform> spawned = new List<Transform>();
		public List<Transform> despawned = new List<Transform>();

		public PrefabPool(Transform prefab)
		{
			this.prefab = prefab;
		}

		public int totalCount
		{
			get { return spawned.Count + despawned.Count; }
		}
	}
}
