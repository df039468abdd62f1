/*
 * Holds item records keyed by Index. It offers a direct lookup by index and linear scans that
 * filter by type, by group, or by group together with a category or a type.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SA2
{
    public class SDataItemMgr
    {
        public Dictionary<int, SDataItem> dataList = new Dictionary<int, SDataItem>();

        /// <summary>
        /// Clears before loading, then stops at the first repeated Index and returns false, with
        /// the items before it still loaded.
        /// </summary>
        public bool Initialize(SDataItem[] item)
        {
            dataList.Clear();
            for (int i = 0, max = item.Length; i < max; i++)
            {
                SDataItem data = item[i];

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
            foreach (SDataItem item in dataList.Values)
            {
                item.Clear();
            }
            dataList.Clear();
        }

        /// <summary>
        /// ignore_error lets callers test for an index that may not exist without logging an error.
        /// The result is null either way.
        /// </summary>
        public SDataItem Find(int index, bool ignore_error = false)
        {
            SDataItem data = null;
            if (dataList.TryGetValue(index, out data) == true)
            {
                return data;
            }

            if (ignore_error == false)
            {
                Debug.LogError("Cant find List SDataItem " + index);
            }            
            return null;
        }

        /// <summary>
        /// Scans every item on each call and returns a new list, which is empty when nothing
        /// matches. The order follows the dictionary's enumeration.
        /// </summary>
        public List<SDataItem> FindByType(ItemType type)
        {
            List<SDataItem> list = new List<SDataItem>();
            var e = dataList.Values.GetEnumerator(); 
            while( e.MoveNext() )
            {
                if(e.Current.Type == type)
                {
                    list.Add(e.Current);
                }
            }
            return list;
        }

        /// <summary>
        /// Compares Group by plain string equality, so case and spacing must match the data
        /// exactly.
        /// </summary>
        public List<SDataItem> FindByGroup(string group)
        {
            List<SDataItem> list = new List<SDataItem>();
            var e = dataList.Values.GetEnumerator(); 
            while( e.MoveNext() )
            {
                if(e.Current.Group == group)
                {
                    list.Add(e.Current);
                }
            }
            return list;
        }

        /// <summary>
        /// Both conditions must hold, so an item in the group but of another category is skipped.
        /// </summary>
        public List<SDataItem> FindByGroup(string group, ItemCategory category)
        {
            List<SDataItem> list = new List<SDataItem>();
            var e = dataList.Values.GetEnumerator(); 
            while( e.MoveNext() )
            {
                if(e.Current.Category == category && e.Current.Group == group)
                {
                    list.Add(e.Current);
                }
            }
            return list;
        }

        /// <summary>
        /// Same scan as the category overload, but an item must match both the group and the given
        /// Type.
        /// </summary>
        public List<SDataItem> FindByGroup(string group, ItemType type)
        {
            List<SDataItem> list = new List<SDataItem>();
            var e = dataList.Values.GetEnumerator(); 
            while( e.MoveNext() )
            {
                if(e.Current.Type == type && e.Current.Group == group)
                {
                    list.Add(e.Current);
                }
            }
            return list;
        }
        
    }
}
