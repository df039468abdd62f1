/*
 * Indexes quest records two ways: by Index in dataList, and by quest level then quest type in
 * questLevelList, so callers can fetch one quest or every quest of a level and type. Initialize
 * fills both maps from one array. Find and FindQuestLevelList read them, logging an error and
 * returning null on a miss. Clear calls Clear on the records reachable from either map before
 * emptying both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA2
{
    public class SDataQuestMgr
    {
        /// <summary>
        /// Keyed by Index; Initialize uses Add, so a repeated Index in the input array throws
        /// ArgumentException.
        /// </summary>
        public Dictionary<Int32, SDataQuest> dataList = new Dictionary<Int32, SDataQuest>();

        public Dictionary<Int32, Dictionary<QuestType, List<SDataQuest>>> questLevelList = new Dictionary<Int32, Dictionary<QuestType, List<SDataQuest>>>();

        public void Clear()
        {
            foreach (SDataQuest sdata in dataList.Values)
            {
                sdata.Clear();
            }

            foreach (Dictionary<QuestType, List<SDataQuest>> questtlist in questLevelList.Values)
            {
                foreach (List<SDataQuest> list in questtlist.Values)
                {
                    for (Int32 i = 0; i < list.Count; i++)
                    {
                        list[i].Clear();
                    }
                }
            }

            dataList.Clear();
            questLevelList.Clear();
        }

        #region Initialize

        public bool Initialize(SDataQuest[] array)
        {
            dataList.Clear();

            for (Int32 i = array.Length, index = 0; index < i; index++)
            {
                SDataQuest data = array[index];
                dataList.Add(data.Index, data);

                Dictionary<QuestType, List<SDataQuest>> dic;
                // There are three cases: if level and type were both seen, the quest is appended;
                // if the level was seen but the type is new, a list is started under the existing
                // level; if the level is new, both maps are created. For example, levels 1,1,2
                // with types A,B,A give {1:{A:[q1],B:[q2]},2:{A:[q3]}}.
                if (questLevelList.TryGetValue(data.QuestLevel, out dic))
                {
                    List<SDataQuest> datalist;
                    if (dic.TryGetValue(data.QuestType, out datalist))
                    {
                        datalist.Add(data);
                        // These reassignments store back the same references, so they leave the
                        // maps unchanged.
                        dic[data.QuestType] = datalist;
                        questLevelList[data.QuestLevel] = dic;
                    }
                    else
                    {
                        datalist = new List<SDataQuest>();
                        datalist.Add(data);
                        dic[data.QuestType] = datalist;
                        questLevelList[data.QuestLevel] = dic;
                    }
                }
                else
                {
                    dic = new Dictionary<QuestType, List<SDataQuest>>();

                    List<SDataQuest> datalist = new List<SDataQuest>();
                    datalist.Add(data);
                    dic.Add(data.QuestType, datalist);
                    questLevelList.Add(data.QuestLevel, dic);
                }

            }
            return true;
        }
        #endregion

        #region Find
        public SDataQuest Find(Int32 index)
        {
            SDataQuest data;
            if (dataList.TryGetValue(index, out data))
            {
                return data;
            }

            Debug.LogError("Cant find List SDataQuest " + index);
            return null;
        }

        public List<SDataQuest> FindQuestLevelList(Int32 level, QuestType type)
        {
            Dictionary<QuestType, List<SDataQuest>> list;
            // Returns null both when the level is missing (logged) and when the level exists but
            // has no quests of that type (not logged).
            if (questLevelList.TryGetValue(level, out list))
            {
                List<SDataQuest> questtlist;
                if (list.TryGetValue(type, out questtlist))
                    return questtlist;
            }
            else
            {
                Debug.LogError("Can't find Level List SDataQuest " + level);
            }
            return null;
        }

        public List<SDataQuest> GetAllQuest()
        {
            List<SDataQuest> list = new List<SDataQuest>();

            // Yields an empty list until SystemDataMgr reports initialization, otherwise a fresh
            // list, so adding or removing entries in it leaves dataList unchanged.
            if (SystemDataMgr.Instance.IsInitialized)
            {
                foreach (SDataQuest st in dataList.Values)
                {
                    list.Add(st);
                }
            }

            return list;
        }
        #endregion
    }
}
