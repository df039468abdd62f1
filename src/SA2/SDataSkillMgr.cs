/*
 * Looks up skill records by their level field: Initialize loads them into dataList, FindSkill
 * returns one or logs a warning and returns null, and Clear calls Clear on each record before
 * emptying the map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA2
{
    /// <summary>
    /// 스킬 매니저
    /// </summary>
    public class SDataSkillMgr
    {
        public Dictionary<Int32, SDataSkill> dataList = new Dictionary<Int32, SDataSkill>();

        #region Initialize
        public bool Initialize(SDataSkill[] array)
        {
            dataList.Clear();

            for (Int32 i = array.Length, index = 0; index < i; index++)
            {
                SDataSkill data = array[index];
                // Keyed by level rather than an index; Add throws ArgumentException if two records
                // share a level.
                dataList.Add(data.level, data);
            }

            return true;
        }
        #endregion

        public void Clear()
        {
            foreach (SDataSkill data in dataList.Values)
            {
                data.Clear();
            }
            dataList.Clear();
        }

        #region Find
        public SDataSkill FindSkill(Int32 level)
        {
            SDataSkill data = null;

            if (dataList.TryGetValue(level, out data))
            {
                return data;
            }

            Debug.LogWarning("Cant find List SDataSkill " + level);

            return null;
        }
        #endregion
    }
}
