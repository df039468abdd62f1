/*
 * Keeps one popup record per PopupType and returns it by type.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SA2
{
    public class SDataPopupMgr
    {
        public Dictionary<PopupType, SDataPopup> dataList = new Dictionary<PopupType, SDataPopup>();

        /// <summary>
        /// Clears first. A second record with the same Type stops loading and returns false, so
        /// each popup type has at most one definition.
        /// </summary>
        public bool Initialize(SDataPopup[] array)
        {
            dataList.Clear();
            for (int i = 0, max = array.Length; i < max; i++)
            {
                SDataPopup data = array[i];

                if (dataList.ContainsKey(data.Type))
                {
                    Debug.LogError(" contain same Type " + data.Type);
                    return false;
                }

                dataList.Add(data.Type, data);
            }
			return true;
        }

        public void Clear()
        {
            foreach (SDataPopup item in dataList.Values)
            {
                item.Clear();
            }
            dataList.Clear();
        }

        /// <summary>
        /// A type with no record logs an error and returns null, so callers must handle null.
        /// </summary>
        public SDataPopup Find(PopupType type)
        {
            SDataPopup data = null;
            if (dataList.TryGetValue(type, out data) == true)
            {
                return data;
            }
            Debug.LogError("Cant find List SDataPopup " + type);
            return null;
        }
    }
}
