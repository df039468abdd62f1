/*
 * Groups action records into lists by Key, rejects a repeated Name within the same key, and hands
 * out those lists by key.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SA2
{
    public class SDataActionMgr
    {
        /// <summary>
        /// Each key maps to its actions in array order. Find returns this live list, not a copy.
        /// </summary>
        public Dictionary<string, List<SDataAction>> dataList = new Dictionary<string, List<SDataAction>>();

        /// <summary>
        /// Does not clear first, so calling it again appends to existing keys. On a duplicate, for
        /// example two actions with the same Name under one key, it logs and returns false, and the
        /// earlier entries stay in place.
        /// </summary>
        public bool Initialize(SDataAction[] array)
        {
            for (int i = 0, max = array.Length; i < max; i++)
            {
                SDataAction data = array[i];
                List<SDataAction> list = null;
                if (dataList.ContainsKey(data.Key))
                {
                    list = dataList[data.Key];
                    for (int ii = 0, jmax = list.Count; ii < jmax; ii++)
                    {
                        SDataAction nowdata = list[ii];
                        if (nowdata.Name == data.Name)
                        {
                            Debug.LogError(" contain same Action " + data.Name);
                            return false;
                        }
                    }
                    list.Add(data);
                }
                else
                {
                    list = new List<SDataAction>();
                    list.Add(data);
                    dataList.Add(data.Key, list);
                }
            }
            return true;
        }

        public void Clear()
        {
            foreach (List<SDataAction> list in dataList.Values)
            {
                foreach (SDataAction item in list)
                {
                    item.Clear();
                }
            }
            dataList.Clear();
        }

        public List<SDataAction> Find(string key)
        {
            List<SDataAction> data = null;
            if (dataList.TryGetValue(key, out data) == true)
            {
                return data;
            }
            // A missing key is logged and returns null, so callers must check before iterating.
            Debug.LogError("Cant find List SDataAction " + key);
            return null;
        }
    }
}
