// Stand-in for PoolManager's SpawnPool: spawns prefab instances by name and takes them back for reuse.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	/// <summary>
	/// A pool of named prefabs, added with CreatePrefabPool. Spawn reuses a despawned instance or
	/// makes a new one, activates it under the pool (or the given parent) and sends it OnSpawned;
	/// Despawn sends OnDespawned and puts it away inactive under the pool.
	/// </summary>
	public class SpawnPool : MonoBehaviour
	{
		public string poolName = "";
		public Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();
		Dictionary<string, PrefabPool> prefabPools = new Dictionary<string, PrefabPool>();
		Dictionary<Transform, PrefabPool> instances = new Dictionary<Transform, PrefabPool>();

		/// <summary>
		/// Without a poolName the pool is named after its object, less "Pool" (EffectsPool: Effects).
		/// </summary>
		void Awake()
		{
			if (poolName == "")
				poolName = gameObject.name.Replace("Pool", "").Replace("(Clone)", "");
			PoolManager.Pools[poolName] = this;
		}

		void OnDestroy()
		{
			SpawnPool registered;
			if (PoolManager.Pools.TryGetValue(poolName, out registered) && registered == this)
				PoolManager.Pools.Remove(poolName);
		}

		/// <summary>
		/// Adds a prefab, spawned by its name.
		/// </summary>
		public void CreatePrefabPool(PrefabPool prefabPool)
		{
			prefabPools[prefabPool.prefab.name] = prefabPool;
			prefabs[prefabPool.prefab.name] = prefabPool.prefab;
		}

		public Transform Spawn(string prefabName)
		{
			return Spawn(prefabName, Vector3.zero, Quaternion.identity, null);
		}

		public Transform Spawn(string prefabName, Transform parent)
		{
			return Spawn(prefabName, Vector3.zero, Quaternion.identity, parent);
		}

		public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
		{
			return Spawn(prefabName, pos, rot, null);
		}

		public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent)
		{
			PrefabPool pool = prefabPools[prefabName];
			Transform inst;
			if (pool.despawned.Count > 0)
			{
				inst = pool.despawned[0];
				pool.despawned.RemoveAt(0);
			}
			else
			{
				inst = Instantiate(pool.prefab, pos, rot) as Transform;
				inst.name = prefabName + (pool.totalCount + 1).ToString("#000");
				instances[inst] = pool;
			}
			pool.spawned.Add(inst);
			inst.parent = parent != null ? parent : transform;
			inst.position = pos;
			inst.rotation = rot;
			inst.gameObject.SetActive(true);
			inst.gameObject.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
			return inst;
		}

		public void Despawn(Transform instance)
		{
			PrefabPool pool;
			if (!instances.TryGetValue(instance, out pool) || !pool.spawned.Remove(instance))
			{
				Debug.LogError("SpawnPool " + poolName + ": " + instance.name + " is not spawned by this pool");
				return;
			}
			pool.despawned.Add(instance);
			instance.gameObject.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
			instance.gameObject.SetActive(false);
			instance.parent = transform;
		}

		/// <summary>
		/// Despawns after that many seconds of game time, if the instance is still spawned then.
		/// </summary>
		public void Despawn(Transform instance, float seconds)
		{
			StartCoroutine(DespawnAfter(instance, seconds));
		}

		IEnumerator DespawnAfter(Transform instance, float seconds)
		{
			yield return new WaitForSeconds(seconds);
			if (IsSpawned(instance))
				Despawn(instance);
		}

		public bool IsSpawned(Transform instance)
		{
			PrefabPool pool;
			return instances.TryGetValue(instance, out pool) && pool.spawned.Contains(instance);
		}
	}
}
