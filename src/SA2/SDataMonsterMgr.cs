/*
 * Keeps monster records keyed by Index and returns one record by index.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SA2
{
    public class SDataMonsterMgr
    {
        public Dictionary<int, SDataMonster> dataList = new Dictionary<int, SDataMonster>();

        public void Clear()
        {
            // Lets each record release its own data before the dictionary is emptied.
            foreach (SDataMonster item in dataList.Values)
            {
                item.Clear();
            }
            dataList.Clear();
        }

        /// <summary>
        /// Clears before loading, then stops at the first repeated Index and returns false, leaving
        /// earlier records loaded.
        /// </summary>
        public bool Initialize(SDataMonster[] array)
        {
            dataList.Clear();
            for (int i = 0, max = array.Length; i < max; i++)
            {
                SDataMonster data = array[i];

                if (dataList.ContainsKey(data.Index))
                {
                    Debug.LogError(" contain same Index " + data.Index);
                    return false;
                }

                dataList.Add(data.Index, data);
            }
			return true;
        }

        /// <summary>
        /// An unknown index logs an error and returns null.
        /// </summary>
        public SDataMonster Find(int index)
        {
            SDataMonster data = null;
            if (dataList.TryGetValue(index, out data) == true)
            {
                return data;
            }
            Debug.LogError("Cant find List SDataMonster " + index);
            return null;
        }
    }
}
