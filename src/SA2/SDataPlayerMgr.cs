/*
 * Keeps player records by level, raises the global maximum level while loading, and finds a level
 * either by number or by experience.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SA2
{
    public class SDataPlayerMgr
    {
        public Dictionary<int, SDataPlayer> dataList = new Dictionary<int, SDataPlayer>();

        public bool Initialize(SDataPlayer[] array)
        {
            dataList.Clear();
            for (int i = 0, max = array.Length; i < max; i++)
            {
                SDataPlayer data = array[i];

                if (dataList.ContainsKey(data.Level))
                {
                    Debug.LogError(" contain same Level " + data.Level);
                    return false;
                }

                // Keeps a running maximum: with levels 1 to 60 and MaxPlayerLv starting at 50, it
                // ends at 60. The value is never lowered, and neither Clear nor a reload resets
                // it.
                Define.MaxPlayerLv = Define.MaxPlayerLv >= data.Level ? Define.MaxPlayerLv : data.Level;

                dataList.Add(data.Level, data);
            }
			return true;
        }

        public void Clear()
        {
            foreach (SDataPlayer item in dataList.Values)
            {
                item.Clear();
            }
            dataList.Clear();
        }

        public SDataPlayer Find(int level)
        {
            SDataPlayer data = null;
            if (dataList.TryGetValue(level, out data) == true)
            {
                return data;
            }
            Debug.LogError("Cant find List SDataPlayer " + level);
            return null;
        }

        /// <summary>
        /// Scans the levels until Start_Exp &lt;= exp &lt;= End_Exp, with both ends inclusive; with
        /// ranges 0-99 and 100-249, exp 100 returns the second. If ranges overlap, the first in
        /// dictionary enumeration wins. No match logs an error and returns null.
        /// </summary>
        public SDataPlayer FindByExp(long exp)
        {
            var e = dataList.Values.GetEnumerator();
            while (e.MoveNext())
            {
                if (e.Current.Start_Exp <= exp && e.Current.End_Exp >= exp)
                {
                    return e.Current;
                }
            }
            Debug.LogError("Cant find List SDataPlayer " + exp);
            return null;
        }
    }
}
