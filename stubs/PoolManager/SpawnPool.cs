// Stand-in for PoolManager's SpawnPool: spawns prefab instances, reusing despawned ones before instantiating new ones; despawned instances wait inactive under the pool.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        public Dictionary<string, PrefabPool> prefabPools = new Dictionary<string, PrefabPool>();

        private bool keepOnLoad;

        public bool dontDestroyOnLoad
        {
            get
            {
                return keepOnLoad;
            }
            set
            {
                keepOnLoad = value;
                if (value)
                {
                    DontDestroyOnLoad(gameObject);
                }
            }
        }

        public Transform group
        {
            get
            {
                return transform;
            }
        }

        // Adds the prefab's pool, by prefab name, and makes its preloaded instances.
        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            prefabPools[prefabPool.prefab.name] = prefabPool;
            for (int i = 0; i < prefabPool.preloadAmount; i++)
            {
                Transform instance = Instantiate(prefabPool.prefab.gameObject, group.position, group.rotation, group).transform;
                instance.gameObject.SetActive(false);
                prefabPool.despawned.Add(instance);
            }
        }

        public PrefabPool GetPrefabPool(GameObject prefab)
        {
            foreach (PrefabPool prefabPool in prefabPools.Values)
            {
                if (prefabPool.prefab == prefab.transform)
                {
                    return prefabPool;
                }
            }
            return null;
        }

        // A prefab without a pool gets one. The instance goes under parent, or under the pool
        // when parent is null.
        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            PrefabPool prefabPool = GetPrefabPool(prefab);
            if (prefabPool == null)
            {
                prefabPool = new PrefabPool(prefab.transform);
                CreatePrefabPool(prefabPool);
            }
            Transform instance;
            if (prefabPool.despawned.Count > 0)
            {
                instance = prefabPool.despawned[prefabPool.despawned.Count - 1];
                prefabPool.despawned.RemoveAt(prefabPool.despawned.Count - 1);
            }
            else
            {
                instance = Instantiate(prefab, pos, rot, group).transform;
            }
            instance.parent = parent != null ? parent : group;
            instance.position = pos;
            instance.rotation = rot;
            // No OnSpawned message reaches the instance, unlike PoolManager, which broadcasts one
            // after spawning.
            instance.gameObject.SetActive(true);
            prefabPool.spawned.Add(instance);
            return instance;
        }

        public void Despawn(Transform instance, Transform parent)
        {
            foreach (PrefabPool prefabPool in prefabPools.Values)
            {
                if (prefabPool.spawned.Remove(instance))
                {
                    // No OnDespawned message is broadcast here either, as PoolManager does. An
                    // instance that no pool spawned is left as it is.
                    instance.gameObject.SetActive(false);
                    instance.parent = parent;
                    prefabPool.despawned.Add(instance);
                    return;
                }
            }
        }

        public bool IsSpawned(Transform instance)
        {
            foreach (PrefabPool prefabPool in prefabPools.Values)
            {
                if (prefabPool.spawned.Contains(instance))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
