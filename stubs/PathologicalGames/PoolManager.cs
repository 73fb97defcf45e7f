// Stand-in for PathologicalGames' PoolManager: PoolManager.Pools finds a SpawnPool by name, and a pool reuses despawned (inactive) instances of its prefabs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public sealed class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> _pools = new Dictionary<string, SpawnPool>();

        /// <summary>The pool of that name; the game's pools live in scenes that aren't here, so a missing one is made (kept across scene loads).</summary>
        public SpawnPool this[string poolName]
        {
            get
            {
                if (!_pools.TryGetValue(poolName, out var pool) || pool == null)
                {
                    var go = new GameObject(poolName);
                    Object.DontDestroyOnLoad(go);
                    pool = go.AddComponent<SpawnPool>();
                    pool.poolName = poolName;
                    _pools[poolName] = pool;
                }

                return pool;
            }
        }
    }

    public sealed class SpawnPool : MonoBehaviour
    {
        private readonly List<KeyValuePair<Transform, Transform>> _spawned = new List<KeyValuePair<Transform, Transform>>();
        private readonly List<KeyValuePair<Transform, Transform>> _despawned = new List<KeyValuePair<Transform, Transform>>();

        public string poolName;

        /// <summary>A despawned instance of the prefab made active again, or a new instance; it is put under the pool.</summary>
        public Transform Spawn(Transform prefab)
        {
            return Spawn(prefab, prefab.position, prefab.rotation);
        }

        public Transform Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
        {
            return Spawn(prefab.transform, position, rotation);
        }

        public Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
        {
            _despawned.RemoveAll(pair => pair.Value == null);
            var reused = _despawned.FirstOrDefault(pair => pair.Key == prefab);
            Transform instance;
            if (reused.Value != null)
            {
                _despawned.Remove(reused);
                instance = reused.Value;
                instance.SetParent(transform, false);
            }
            else
            {
                instance = Instantiate(prefab, transform);
                instance.name = prefab.name;
            }

            instance.SetPositionAndRotation(position, rotation);
            instance.gameObject.SetActive(true);
            _spawned.Add(new KeyValuePair<Transform, Transform>(prefab, instance));
            return instance;
        }

        /// <summary>
        /// By the prefab's name: a prefab the pool has spawned before, or a child of the pool of that name (the
        /// pool's preloaded prefabs). An unknown name is logged and gives null.
        /// </summary>
        public Transform Spawn(string prefabName)
        {
            Transform prefab = _spawned.Concat(_despawned).Select(pair => pair.Key).FirstOrDefault(p => p != null && p.name == prefabName);
            if (prefab == null)
            {
                for (int i = 0; i < transform.childCount && prefab == null; i++)
                {
                    Transform child = transform.GetChild(i);
                    if (child.name == prefabName && _spawned.All(pair => pair.Value != child) && _despawned.All(pair => pair.Value != child))
                    {
                        prefab = child;
                    }
                }
            }

            if (prefab == null)
            {
                Debug.LogError("SpawnPool " + poolName + ": no prefab named " + prefabName);
                return null;
            }

            return Spawn(prefab);
        }

        /// <summary>Deactivates the instance and keeps it under the given parent for reuse.</summary>
        public void Despawn(Transform instance, Transform parent)
        {
            Despawn(instance);
            instance.SetParent(parent, false);
        }

        /// <summary>Deactivates the instance and keeps it under the pool for reuse.</summary>
        public void Despawn(Transform instance)
        {
            int index = _spawned.FindIndex(pair => pair.Value == instance);
            if (index < 0)
            {
                Debug.LogWarning("SpawnPool " + poolName + ": " + instance.name + " isn't spawned from this pool.");
                return;
            }

            var pair = _spawned[index];
            _spawned.RemoveAt(index);
            instance.gameObject.SetActive(false);
            instance.SetParent(transform, false);
            _despawned.Add(pair);
        }

        public void DespawnAll()
        {
            foreach (var pair in _spawned.ToList())
            {
                if (pair.Value != null)
                {
                    Despawn(pair.Value);
                }
            }

            _spawned.Clear();
        }
    }
}
