/*
 * Groups random-skill records that share an Index into one array per Index, kept in input order.
 * Initialize builds the groups, Find returns a group or logs an error and returns null, and Clear
 * calls Clear on every record before emptying the map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA2
{
    /// <summary>
    ///  랜덤스킬 리스트
    /// </summary>
    public class SDataRandomSkillMgr
    {
        public Dictionary<Int32, SDataRandomSkill[]> dataList = new Dictionary<Int32, SDataRandomSkill[]>();

        #region Initialize
        public bool Initialize(SDataRandomSkill[] array)
        {
            dataList.Clear();

            for (Int32 i = array.Length, index = 0; index < i; index++)
            {
                SDataRandomSkill data = array[index];

                SDataRandomSkill[] vs = null;

                // An existing group is replaced by a copy one slot longer with the new record at
                // the end, so a group of 2 becomes a new array of 3. Arrays returned earlier by
                // Find keep the old length.
                if (dataList.TryGetValue(data.Index, out vs))
                {
                    var asis = vs;
                    var tobe = new SDataRandomSkill[asis.Length + 1];

                    asis.CopyTo(tobe, 0);
                    tobe[tobe.Length - 1] = data;
                    dataList[data.Index] = tobe;
                }
                else
                {
                    vs = new SDataRandomSkill[1];
                    vs[0] = data;

                    dataList.Add(data.Index, vs);
                }
            }

            return true;
        }
        #endregion

        #region Find
        public SDataRandomSkill[] Find(Int32 index)
        {
            SDataRandomSkill[] data = null;

            if (dataList.TryGetValue(index, out data))
            {
                return data;
            }

            Debug.LogError("Cant find List SDataRandomSkill " + index);

            return null;
        }
        #endregion

        public void Clear()
        {
            foreach (SDataRandomSkill[] list in dataList.Values)
            {
                foreach (SDataRandomSkill data in list)
                {
                    data.Clear();
                }
            }
            dataList.Clear();
        }
    }
}
