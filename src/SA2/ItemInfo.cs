/*
 * Holds one owned item: its static data, stack count, equipped slot and unique id.
 */
using UnityEngine;


namespace SA2
{
    public class ItemInfo
    {
        public SDataItem itemData;
        public int count;    
        /// <summary>
        /// None means not equipped, and the constructor always starts an item unequipped.
        /// </summary>
        public ItemSlot equipSlot = ItemSlot.None;
        public long guid = -1;

        #region 생성자
        public ItemInfo(long guid, SDataItem item_data, int _count)
        {
            this.itemData = item_data;
            this.equipSlot = ItemSlot.None;
            this.guid = guid;            
            this.count = _count;
        }
        #endregion

        /// <summary>
        /// Always logs an error with the item index and returns false.
        /// </summary>
        public bool UseItem()
        {
            Debug.LogError("unusable item " + itemData.Index);
            return false;
        }     
    }
}
