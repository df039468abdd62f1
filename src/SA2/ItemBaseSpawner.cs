using UnityEngine;

namespace SA2
{
    /// <summary>
    /// A spawner that can leave reward items on the ground, where its spawned character stands or,
    /// without one, at the spawner.
    /// </summary>
    public class ItemBaseSpawner : Spawner
    {
        protected DropData[] rewardItems;

        public void SetRewardItems(DropData[] items)
        {
            rewardItems = items;
        }

        /// <summary>
        /// All the set rewards go into one drop, and are handed out only once.
        /// </summary>
        public void DropRewardItems()
        {
            Vector3 pos = cachedTransform.position;
            if (spawnedController != null)
            {
                pos = spawnedController.CachedTransform.position;
            }

            DropItem drop = DropItem.CreateObject(pos);
            drop.Init(rewardItems);
            rewardItems = null;
        }
    }
}
