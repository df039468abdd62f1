/*
 * Maps localization records by Keyword and returns them by keyword.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SA2
{
    public class SDataLocalizeMgr
    {
        public Dictionary<string, SDataLocalize> dataList = new Dictionary<string, SDataLocalize>();

        /// <summary>
        /// Clears first. A duplicate keyword stops loading and logs the keyword together with its
        /// array position.
        /// </summary>
        public bool Initialize(SDataLocalize[] arr)
        {
            dataList.Clear();
            for (int i = 0, max = arr.Length; i < max; i++)
            {
                SDataLocalize data = arr[i];

                if (dataList.ContainsKey(data.Keyword))
                {
                    Debug.LogError("contain same Keyword " + data.Keyword + " index " + i);
                    return false;
                }

                dataList.Add(data.Keyword, data);
            }
            return true;
        }

        /// <summary>
        /// A miss returns null without logging anything. This manager has no Clear method.
        /// </summary>
        public SDataLocalize Find(string Keyword)
        {
            SDataLocalize data = null;
            if (dataList.TryGetValue(Keyword, out data) == true)
            {
                return data;
            }
            return null;
        }
    }
}
