using UnityEngine;

namespace SA2
{
    /// <summary>
    /// Items placed in the level: the rewards set in the inspector are dropped at the spawner when
    /// the game sets up the level.
    /// </summary>
    public class ItemSpawner : ItemBaseSpawner
    {
        public DropData[] items;

        public override void Init()
        {
            base.Init();

            SetRewardItems(items);
            DropRewardItems();
        }
    }
}
