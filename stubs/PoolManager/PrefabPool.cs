// Stand-in for PoolManager's PrefabPool: the instances of one prefab, spawned and despawned.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class PrefabPool
    {
        public Transform prefab;
        // Despawned instances made when the pool is created.
        public int preloadAmount;
        public readonly List<Transform> despawned = new List<Transform>();
        internal readonly List<Transform> spawned = new List<Transform>();

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }
    }
}
