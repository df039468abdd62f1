/*
 * Groups drop entries by BoxIndex and picks one entry per box by matching a random roll against
 * each entry's probability range.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SA2
{
    public class SDataBoxDropMgr
    {
        public Dictionary<int, List<SDataBoxDrop>> dataList = new Dictionary<int, List<SDataBoxDrop>>();

        /// <summary>
        /// Accepts every entry, including repeats, keeps array order within a box, and always
        /// returns true.
        /// </summary>
        public bool Initialize(SDataBoxDrop[] array)
        {
            for (int i = 0, max = array.Length; i < max; i++)
            {
                SDataBoxDrop data = array[i];
                List<SDataBoxDrop> list = null;
                if (dataList.ContainsKey(data.BoxIndex))
                {
                    list = dataList[data.BoxIndex];
                    list.Add(data);
                }
                else
                {
                    list = new List<SDataBoxDrop>();
                    list.Add(data);
                    dataList.Add(data.BoxIndex, list);
                }
            }
            return true;
        }

        public void Clear()
        {
            foreach (List<SDataBoxDrop> list in dataList.Values)
            {
                foreach (SDataBoxDrop item in list)
                {
                    item.Clear();
                }
            }
            dataList.Clear();
        }

        public List<SDataBoxDrop> Find(int index)
        {
            List<SDataBoxDrop> data = null;
            if (dataList.TryGetValue(index, out data) == true)
            {
                return data;
            }
            Debug.LogError("Cant find List SDataBoxDrop " + index);
            return null;
        }

        /// <summary>
        /// Rolls with the int form of Random.Range(1, 10000), which excludes the maximum, so the
        /// roll is 1 to 9999. The first entry whose inclusive ProbabilityStart to ProbabilityEnd
        /// range holds the roll wins; with ranges 1-3000 and 3001-9999, a roll of 3000 picks the
        /// first. A roll in a gap between ranges returns null, and so does an unknown box, which
        /// Find also logs.
        /// </summary>
        public SDataBoxDrop Drop(int index)
        {
            List<SDataBoxDrop> list = Find(index);
            if(list != null)
            {
                int random = UnityEngine.Random.Range(1, 10000);
                for (int i = 0; i < list.Count; i++)
                {
                    if(random >= list[i].ProbabilityStart && random <= list[i].ProbabilityEnd)
                    {
                        return list[i];
                    }
                }
            }
            return null;
        }
    }
}
