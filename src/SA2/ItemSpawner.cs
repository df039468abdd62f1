using UnityEngine;

namespace SA2
{
    /// <summary>
    /// Items placed in the level: the rewards set in the inspector are dropped at the spawner once
    /// the level has its player, since a drop flies to the player it finds when it is dropped.
    /// </summary>
    public class ItemSpawner : ItemBaseSpawner
    {
        public DropData[] items;

        public override void Init()
        {
            base.Init();

            SetRewardItems(items);
        }

        protected override void Update()
        {
            if (rewardItems != null && gm != null && gm.LocalPlayer != null)
            {
                DropRewardItems();
            }
        }
    }
}
