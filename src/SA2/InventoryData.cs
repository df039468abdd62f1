using System;

namespace SA2
{
    /// <summary>
    /// One owned item. Saved with InventoryMgr through BinaryFormatter, so it stays Serializable.
    /// </summary>
    [Serializable]
    public class InventoryData
    {
        public long inven_sn;
        public int item_index;
        public int item_count;
        public int item_grade;
        public ItemCategory item_category;
        public ItemType item_type;
        public string item_group;
        public ItemSlot item_slot;
        public InvenState item_state;
    }
}
