/*
 * Indexes affect records by Name, fails on a duplicate name, and returns records by name with a
 * logged error when one is absent.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SA2
{
    public class SDataAffectMgr
    {
        public Dictionary<string, SDataAffect> dataList = new Dictionary<string, SDataAffect>();

        /// <summary>
        /// Nothing is cleared first. On a duplicate it stops and returns false, and the records
        /// before it stay registered.
        /// </summary>
        public bool Initialize(SDataAffect[] array)
        {
            for (int i = 0, max = array.Length; i < max; i++)
            {
                SDataAffect data = array[i];

                if (dataList.ContainsKey(data.Name))
                {
                    Debug.LogError(" contain same Name " + data.Name);
                    return false;
                }

                dataList.Add(data.Name, data);
            }
			return true;
        }

        public void Clear()
        {
            foreach (SDataAffect item in dataList.Values)
            {
                // Each record's own Clear runs before the dictionary is emptied.
                item.Clear();
            }
            dataList.Clear();
        }

        public SDataAffect Find(string name)
        {
            SDataAffect data = null;
            if (dataList.TryGetValue(name, out data) == true)
            {
                return data;
            }
            Debug.LogError("Cant find List SDataAffect " + name);
            return null;
        }
    }
}
