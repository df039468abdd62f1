using UnityEngine;
using System.Collections.Generic;

namespace SA2
{
    /// <summary>
    /// Spawns a comrade from a row of the NPC table: its weapon and equipment come from the row,
    /// upgraded to the row's level, and the inspector says which side it fights on.
    /// </summary>
    public class ComradeSpawner : MonsterBaseSpawner
    {
        public int comradeIndex;
        public bool friendly;

        SDataNPC comradeData;
        SDataItem weaponData;
        List<InventoryData> equipments;

        /// <summary>
        /// Everything is read before the base builds the comrade, whose Init reads it.
        /// </summary>
        public override void Init()
        {
            comradeData = SystemDataMgr.Instance.NPCMgr.Find(comradeIndex);

            // The list is weapon, head, upper, lower, gloves, boots, with null for a missing item.
            List<SDataItem> items = SystemDataMgr.Instance.NPCMgr.GetNPCItems(comradeIndex);
            weaponData = items[0];
            equipments = new List<InventoryData>();
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] == null)
                {
                    continue;
                }
                InventoryData data = new InventoryData();
                data.item_index = items[i].Index;
                data.item_type = items[i].Type;
                data.item_grade = comradeData.EquipmentsUpgrade;
                data.item_count = 1;
                equipments.Add(data);
            }

            base.Init();
        }

        public SDataItem GetWeaponData()
        {
            return weaponData;
        }

        public List<InventoryData> GetEquipments()
        {
            return equipments;
        }

        public SDataNPC GetComradeData()
        {
            return comradeData;
        }

        public bool IsFriendly()
        {
            return friendly;
        }
    }
}
