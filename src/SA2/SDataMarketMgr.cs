/*
 * Keeps market records in two indexes, one by Index and one grouped by ShopType. It serves single
 * records, per-shop lists and per-shop dictionaries.
 */
using System;
using System.Collections.Generic;

namespace SA2
{
    public class SDataMarketMgr
    {
        public Dictionary<int, SDataMarket> dataList = new Dictionary<int, SDataMarket>();
        /// <summary>
        /// Each shop's list keeps array order.
        /// </summary>
        public Dictionary<ShopType, List<SDataMarket>> dataTypes = new Dictionary<ShopType, List<SDataMarket>>();

        /// <summary>
        /// Both indexes are cleared and filled together. A repeated Index returns false before that
        /// record is added to either index.
        /// </summary>
        public bool Initialize(SDataMarket[] array)
        {
            dataList.Clear();
            dataTypes.Clear();
            for (int i = 0, max = array.Length; i < max; i++)
            {
                SDataMarket data = array[i];

                if (dataList.ContainsKey(data.Index))
                {
                    UnityEngine.Debug.LogError(" contain same Index " + data.Index);
                    return false;
                }
                dataList.Add(data.Index, data);

                if (dataTypes.ContainsKey(data.Type))
                {
                    dataTypes[data.Type].Add(data);
                }
                else
                {
                    List<SDataMarket> list = new List<SDataMarket>();
                    list.Add(data);
                    dataTypes.Add(data.Type, list);
                }
            }
            return true;
        }

        /// <summary>
        /// Only dataList is walked for the records' Clear, which covers every record because each
        /// one was added to both indexes.
        /// </summary>
        public void Clear()
        {
            foreach (SDataMarket item in dataList.Values)
            {
                item.Clear();
            }
            dataList.Clear();
            dataTypes.Clear();
        }

        public SDataMarket Find(int index)
        {
            SDataMarket data = null;
            if (dataList.TryGetValue(index, out data) == true)
            {
                return data;
            }
            UnityEngine.Debug.LogError("Cant find List SDataMarket " + index);
            return null;
        }

        /// <summary>
        /// Returns a fresh copy of the shop's list, so callers can change it without affecting the
        /// index. A shop type with no records logs and returns null, not an empty list.
        /// </summary>
        public List<SDataMarket> Find(ShopType type)
        {
            List<SDataMarket> list = new List<SDataMarket>();
            if (dataTypes.ContainsKey(type) == true)
            {
                for (int i = 0; i < dataTypes[type].Count; i++)
                {
                    list.Add(dataTypes[type][i]);
                }
                return list;
            }
            UnityEngine.Debug.LogError("Cant find List SDataMarket Type " + type);
            return null;
        }

        /// <summary>
        /// Builds a new dictionary keyed by Index for one shop. The uniqueness check in Initialize
        /// means Add never meets a repeated key. A missing shop type logs and returns null.
        /// </summary>
        public Dictionary<int, SDataMarket> FindDictionary(ShopType type)
        {
            Dictionary<int, SDataMarket> dict = new Dictionary<int, SDataMarket>();
            if (dataTypes.ContainsKey(type) == true)
            {
                for (int i = 0; i < dataTypes[type].Count; i++)
                {
                    dict.Add(dataTypes[type][i].Index, dataTypes[type][i]);
                }

                return dict;
            }
            UnityEngine.Debug.LogError("Cant find List SDataMarket Type " + type);
            return null;
        }
    }
}
