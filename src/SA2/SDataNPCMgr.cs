/*
 * Keeps NPC records keyed by Index and turns an NPC's equipment indices into item records through
 * the item manager.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SA2
{
    public class SDataNPCMgr
    {
        public Dictionary<int, SDataNPC> dataList = new Dictionary<int, SDataNPC>();

        /// <summary>
        /// Clears first, then fails on the first repeated Index, keeping the records loaded before
        /// it.
        /// </summary>
        public bool Initialize(SDataNPC[] array)
        {
            dataList.Clear();
            for (int i = 0, max = array.Length; i < max; i++)
            {
                SDataNPC data = array[i];

                if (dataList.ContainsKey(data.Index))
                {
                    Debug.LogError(" contain same Index " + data.Index);
                    return false;
                }

                dataList.Add(data.Index, data);
            }
			return true;
        }

        public void Clear()
        {
            foreach (SDataNPC item in dataList.Values)
            {
                item.Clear();
            }
            dataList.Clear();
        }

        public SDataNPC Find(int index)
        {
            SDataNPC data = null;
            if (dataList.TryGetValue(index, out data) == true)
            {
                return data;
            }
            Debug.LogError("Cant find List SDataNPC " + index);
            return null;
        }

        /// <summary>
        /// Returns six entries in the fixed order weapon, head, upper, lower, gloves, boots, the
        /// same slot order PlayerSpawner builds. An index the item manager lacks puts a null in
        /// that slot and logs an error, so the count stays six. An unknown NPC gives a null list.
        /// </summary>
        public List<SDataItem> GetNPCItems(int index)
        {
            SDataNPC npc = Find(index);
            List<SDataItem> itemlist = null;
            if(npc != null)
            {
                itemlist = new List<SDataItem>();
                itemlist.Add(SystemDataMgr.Instance.ItemMgr.Find(npc.Weapon));
                itemlist.Add(SystemDataMgr.Instance.ItemMgr.Find(npc.Head));
                itemlist.Add(SystemDataMgr.Instance.ItemMgr.Find(npc.Upper));
                itemlist.Add(SystemDataMgr.Instance.ItemMgr.Find(npc.Lower));
                itemlist.Add(SystemDataMgr.Instance.ItemMgr.Find(npc.Gloves));
                itemlist.Add(SystemDataMgr.Instance.ItemMgr.Find(npc.Boots));
            }
            return itemlist;
        }
    }
}
