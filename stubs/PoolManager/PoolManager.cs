// Stand-in for PoolManager's PoolManager and SpawnPoolsDict: the spawn pools by name.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict : Dictionary<string, SpawnPool>
    {
        // Makes a pool on a new game object; a name already in use gives back the pool that has
        // it, since the game creates its pools again in each scene.
        public SpawnPool Create(string poolName)
        {
            SpawnPool pool;
            if (TryGetValue(poolName, out pool) && pool != null)
            {
                return pool;
            }
            pool = new GameObject(poolName + "Pool").AddComponent<SpawnPool>();
            this[poolName] = pool;
            return pool;
        }

        // Destroys every pool's game object, with the despawned instances under it.
        public void DestroyAll()
        {
            foreach (SpawnPool pool in Values)
            {
                if (pool != null)
                {
                    Object.Destroy(pool.gameObject);
                }
            }
            Clear();
        }
    }
}
