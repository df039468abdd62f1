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
        // Makes a new pool on a new game object, also when the name is in use: the game creates its
        // pools again in each scene, and each scene gets pools of its own.
        public SpawnPool Create(string poolName)
        {
            SpawnPool pool = new GameObject(poolName + "Pool").AddComponent<SpawnPool>();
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
