/*
 * Collects combo attack records into one list per weapon type and returns the list for a given
 * weapon type.
 */
using System.Collections.Generic;

namespace SA2
{
    public class SDataComboAttackMgr
    {
        public Dictionary<ItemType, List<SDataComboAttack>> dataList = new Dictionary<ItemType, List<SDataComboAttack>>();

        /// <summary>
        /// Has no duplicate check and never fails. Entries keep their array order within each
        /// weapon type, and a repeat call appends to the lists.
        /// </summary>
        public bool Initialize(SDataComboAttack[] array)
        {
            for (int i = 0, max = array.Length; i < max; i++)
            {
                SDataComboAttack data = array[i];
                if (dataList.ContainsKey(data.WeaponType))
                {
                    dataList[data.WeaponType].Add(data);
                }
                else
                {
                    List<SDataComboAttack> list = new List<SDataComboAttack>();
                    list.Add(data);
                    dataList.Add(data.WeaponType, list);
                }
            }
            return true;
        }

        public void Clear()
        {
            foreach(List<SDataComboAttack> list in dataList.Values)
            {
                foreach(SDataComboAttack item in list)
                {
                    item.Clear();
                }
            }
            dataList.Clear();
        }

        /// <summary>
        /// Returns the stored list itself, so changes made by a caller show up in every later
        /// lookup. An unknown weapon type logs an error and returns null.
        /// </summary>
        public List<SDataComboAttack> Find(ItemType weapon_type)
        {
            List<SDataComboAttack> data = null;
            if (dataList.TryGetValue(weapon_type, out data) == true)
            {
                return data;
            }
            UnityEngine.Debug.LogError("Cant find List SDataComboAttack " + weapon_type);
            return null;
        }
    }
}
