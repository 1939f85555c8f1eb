// Stand-in for Path-o-logical Games' PoolManager (the package is not available here):
// PoolManager.Pools finds a SpawnPool by name; a SpawnPool preloads inactive instances of its
// configured prefabs under itself in Awake, spawns by reusing a despawned instance (or making a new
// one), and despawns by deactivating it and putting it back under the pool.
// A scene built in code configures poolName and _perPrefabPoolOptions while the pool's object is
// still inactive, as Unity's inspector would before Awake.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> m_pools = new Dictionary<string, SpawnPool>();

        // An unknown (or destroyed) pool answers null after a warning.
        public SpawnPool this[string key]
        {
            get
            {
                SpawnPool pool;
                if (key != null && m_pools.TryGetValue(key, out pool) && pool != null)
                {
                    return pool;
                }
                // Here an unknown name logs a warning and gives null, unlike PoolManager, which
                // throws a KeyNotFoundException.
                Debug.LogWarning("A Pool with the name '" + key + "' not found.");
                return null;
            }
        }

        public bool ContainsKey(string poolName)
        {
            SpawnPool pool;
            return m_pools.TryGetValue(poolName, out pool) && pool != null;
        }

        internal void Add(SpawnPool spawnPool)
        {
            // Here the newer pool replaces the registered one after a warning, unlike PoolManager,
            // which logs an error and keeps the first pool.
            if (ContainsKey(spawnPool.poolName))
            {
                Debug.LogWarning("A pool with the name '" + spawnPool.poolName + "' already exists; the newer one replaces it.");
            }
            m_pools[spawnPool.poolName] = spawnPool;
        }

        internal void Remove(SpawnPool spawnPool)
        {
            SpawnPool current;
            if (m_pools.TryGetValue(spawnPool.poolName, out current) && ReferenceEquals(current, spawnPool))
            {
                m_pools.Remove(spawnPool.poolName);
            }
        }
    }

    [Serializable]
    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount = 1;

        [NonSerialized] internal List<Transform> spawned = new List<Transform>();
        [NonSerialized] internal List<Transform> despawned = new List<Transform>();

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }

        internal int totalCount
        {
            get { return spawned.Count + despawned.Count; }
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();

        private readonly List<PrefabPool> m_prefabPools = new List<PrefabPool>();
        private bool m_isPreLoadCompleted;

        public Transform group
        {
            get { return transform; }
        }

        public bool IsPreLoadCompleted
        {
            get { return m_isPreLoadCompleted; }
        }

        private void Awake()
        {
            if (string.IsNullOrEmpty(poolName))
            {
                poolName = name.Replace("Pool", "").Replace("(Clone)", "");
            }
            PoolManager.Pools.Add(this);
            foreach (PrefabPool prefabPool in _perPrefabPoolOptions)
            {
                if (prefabPool == null || prefabPool.prefab == null)
                {
                    Debug.LogWarning("SpawnPool " + poolName + ": a PrefabPool has no prefab.");
                    continue;
                }
                CreatePrefabPool(prefabPool);
            }
            m_isPreLoadCompleted = true;
        }

        private void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
        }

        private void CreatePrefabPool(PrefabPool prefabPool)
        {
            prefabPool.spawned = new List<Transform>();
            prefabPool.despawned = new List<Transform>();
            m_prefabPools.Add(prefabPool);
            for (int i = 0; i < prefabPool.preloadAmount; i++)
            {
                Transform inst = SpawnNew(prefabPool, Vector3.zero, Quaternion.identity);
                inst.gameObject.SetActive(false);
                prefabPool.despawned.Add(inst);
            }
        }

        private Transform SpawnNew(PrefabPool prefabPool, Vector3 pos, Quaternion rot)
        {
            Transform inst = Instantiate(prefabPool.prefab, pos, rot);
            inst.name = prefabPool.prefab.name + (prefabPool.totalCount + 1).ToString("000");
            inst.parent = group;
            return inst;
        }

        private PrefabPool FindPrefabPool(string prefabName)
        {
            foreach (PrefabPool prefabPool in m_prefabPools)
            {
                if (prefabPool.prefab != null && prefabPool.prefab.name == prefabName)
                {
                    return prefabPool;
                }
            }
            return null;
        }

        public Transform Spawn(string prefabName)
        {
            return Spawn(prefabName, Vector3.zero, Quaternion.identity, null);
        }

        public Transform Spawn(string prefabName, Transform parent)
        {
            return Spawn(prefabName, Vector3.zero, Quaternion.identity, parent);
        }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent)
        {
            PrefabPool prefabPool = FindPrefabPool(prefabName);
            if (prefabPool == null)
            {
                Debug.LogError("SpawnPool " + poolName + ": no prefab named '" + prefabName + "' in this pool.");
                return null;
            }
            return Spawn(prefabPool, pos, rot, parent);
        }

        public Transform Spawn(Transform prefab, Transform parent)
        {
            return Spawn(prefab, Vector3.zero, Quaternion.identity, parent);
        }

        // A prefab this pool does not know yet gets its own PrefabPool on first spawn.
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            PrefabPool prefabPool = null;
            foreach (PrefabPool candidate in m_prefabPools)
            {
                if (candidate.prefab == prefab)
                {
                    prefabPool = candidate;
                }
            }
            if (prefabPool == null)
            {
                prefabPool = new PrefabPool(prefab) { preloadAmount = 0 };
                CreatePrefabPool(prefabPool);
            }
            return Spawn(prefabPool, pos, rot, parent);
        }

        private Transform Spawn(PrefabPool prefabPool, Vector3 pos, Quaternion rot, Transform parent)
        {
            // Instances destroyed from outside the pool are forgotten.
            prefabPool.despawned.RemoveAll(t => t == null);
            Transform inst;
            if (prefabPool.despawned.Count > 0)
            {
                inst = prefabPool.despawned[0];
                prefabPool.despawned.RemoveAt(0);
                inst.position = pos;
                inst.rotation = rot;
            }
            else
            {
                inst = SpawnNew(prefabPool, pos, rot);
            }
            prefabPool.spawned.Add(inst);
            // No OnSpawned message goes to the instance here, unlike PoolManager, which broadcasts
            // OnSpawned to each instance it spawns.
            inst.gameObject.SetActive(true);
            inst.parent = parent != null ? parent : group;
            return inst;
        }

        public bool IsSpawned(Transform instance)
        {
            if (instance == null)
            {
                return false;
            }
            foreach (PrefabPool prefabPool in m_prefabPools)
            {
                if (prefabPool.spawned.Contains(instance))
                {
                    return true;
                }
            }
            return false;
        }

        public void Despawn(Transform instance)
        {
            foreach (PrefabPool prefabPool in m_prefabPools)
            {
                if (prefabPool.spawned.Remove(instance))
                {
                    if (instance != null)
                    {
                        instance.parent = group;
                        // No OnDespawned message goes to the instance here, unlike PoolManager,
                        // which broadcasts OnDespawned when it despawns an instance.
                        instance.gameObject.SetActive(false);
                        prefabPool.despawned.Add(instance);
                    }
                    return;
                }
            }
            Debug.LogError("SpawnPool " + poolName + ": " + (instance == null ? "null" : instance.name) + " was not spawned by this pool.");
        }

        public void DespawnAll()
        {
            foreach (PrefabPool prefabPool in m_prefabPools)
            {
                foreach (Transform instance in prefabPool.spawned.ToArray())
                {
                    Despawn(instance);
                }
            }
        }
    }
}
