// Stands in for Pool Manager (PathologicalGames): named pools of the scene that spawn prefabs by name,
// reusing despawned instances, and send OnSpawned / OnDespawned.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	/// <summary>
	/// Pools register under their poolName in a shared dictionary on Awake. Spawn finds a prefab by
	/// its GameObject name and reuses a despawned instance of that prefab or instantiates a new
	/// one. Despawn deactivates an instance and keeps it with its prefab for reuse.
	/// </summary>
	public static class PoolManager
	{
		public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
	}

	public class SpawnPool : MonoBehaviour
	{
		public string poolName = "";
		// The prefabs this pool spawns, named by their GameObject's name (set up by the scene).
		public List<Transform> prefabs = new List<Transform>();
		readonly List<Transform> spawned = new List<Transform>();
		readonly List<KeyValuePair<Transform, Transform>> despawned = new List<KeyValuePair<Transform, Transform>>();
		readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();

		void Awake() => PoolManager.Pools[poolName] = this;

		void OnDestroy()
		{
			if (PoolManager.Pools.TryGetValue(poolName, out var pool) && pool == this)
				PoolManager.Pools.Remove(poolName);
		}

		public Transform Spawn(string prefabName) => Spawn(prefabName, Vector3.zero, Quaternion.identity);

		public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot) => Spawn(prefabName, pos, rot, null);

		public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent)
		{
			var prefab = prefabs.Find(p => p != null && p.name == prefabName);
			if (prefab == null)
				throw new KeyNotFoundException("SpawnPool " + poolName + ": no prefab named " + prefabName);
			despawned.RemoveAll(d => d.Key == null);
			int i = despawned.FindIndex(d => d.Value == prefab);
			Transform inst;
			if (i >= 0)
			{
				inst = despawned[i].Key;
				despawned.RemoveAt(i);
			}
			else
			{
				inst = Object.Instantiate(prefab);
				prefabOf[inst] = prefab;
			}
			inst.SetParent(parent != null ? parent : transform);
			inst.position = pos;
			inst.localRotation = rot;
			spawned.Add(inst);
			inst.gameObject.SetActive(true);
			inst.SendMessage("OnSpawned");
			return inst;
		}

		public void Despawn(Transform instance)
		{
			if (!spawned.Remove(instance))
			{
				Debug.LogError("SpawnPool " + poolName + ": " + instance.name + " not found in SpawnPool");
				return;
			}
			instance.SendMessage("OnDespawned");
			instance.gameObject.SetActive(false);
			despawned.Add(new KeyValuePair<Transform, Transform>(instance, prefabOf[instance]));
		}

		public void Despawn(Transform instance, float seconds) => StartCoroutine(DespawnAfter(instance, seconds));

		IEnumerator DespawnAfter(Transform instance, float seconds)
		{
			yield return new WaitForSeconds(seconds);
			Despawn(instance);
		}

		public bool IsSpawned(Transform instance) => spawned.Contains(instance);
	}
}
