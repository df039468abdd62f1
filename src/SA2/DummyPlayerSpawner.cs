using UnityEngine;
using System.Collections.Generic;

namespace SA2
{
    /// <summary>
    /// Puts the player's character in the camp, dressed in the equipped items. It only shows the
    /// character: nothing is pooled, and each Spawn replaces the previous one.
    /// </summary>
    public class DummyPlayerSpawner : PlayerBaseSpawner
    {
        SDataItem weaponData;

        /// <summary>
        /// The camp never calls Init, so the spawner's own transform is read here.
        /// </summary>
        public GameObject Spawn(List<InventoryData> equips)
        {
            Clear();

            cachedTransform = transform;

            weapon = head = upper = lower = gloves = boots = 0;
            for (int i = 0, max = equips.Count; i < max; i++)
            {
                SDataItem item = SystemDataMgr.Instance.ItemMgr.Find(equips[i].item_index);
                if (item.Type > ItemType.None && item.Type < ItemType.MaxWeapon)
                {
                    weapon = item.Index;
                    continue;
                }
                switch (item.Type)
                {
                    case ItemType.Head: head = item.Index; break;
                    case ItemType.Upper: upper = item.Index; break;
                    case ItemType.Lower: lower = item.Index; break;
                    case ItemType.Gloves: gloves = item.Index; break;
                    case ItemType.Boots: boots = item.Index; break;
                }
            }

            weaponData = SystemDataMgr.Instance.ItemMgr.Find(weapon);

            GameObject prefab = ResourcesMgr.LoadGameObject(Util.AppendString("Player/", weaponData.Type.ToString(), "/Player"));
            spawned = (GameObject)Instantiate(prefab, cachedTransform.position, cachedTransform.rotation);
            spawned = character.Combine(spawned, weapon, new int[] { upper, lower, head, gloves, boots });

            // Only references are cached, so the character stands in the camp without stats, AI
            // or network.
            spawnedController = spawned.GetComponent<MoveController>();
            if (spawnedController != null)
            {
                spawnedController.SimpleInit(this);
            }
            CharacterAnimation animation = spawned.GetComponentInChildren<CharacterAnimation>();
            if (animation != null)
            {
                animation.SimpleInit(spawnedController);
            }

            return spawned;
        }

        /// <summary>
        /// Releases the parts and the body prefab loaded by the last Spawn.
        /// </summary>
        public override void Clear()
        {
            if (spawned != null)
            {
                character.Destroy(weapon, new int[] { upper, lower, head, gloves, boots });
                ResourcesMgr.UnloadObject(Util.AppendString("Player/", weaponData.Type.ToString(), "/Player"));
            }

            base.Clear();
        }
    }
}
