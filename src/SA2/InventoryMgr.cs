/*
 * Holds the player's inventory in memory. Each owned item lives in m_dicOwned by serial number,
 * and the same InventoryData object is also filed by equip slot, type and category for quick
 * lists. SetItem adds a new item to all four maps and RemoveItem takes it out of all of them, so
 * items should enter and leave through these two methods. Generate turns a table item index into
 * owned items or Player currency, and the random and bulk generators feed it. m_dicEquipped holds
 * one item per slot, and the potion helpers share the index chosen by GetPotionCount.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;


namespace SA2
{
    [System.Serializable]
    public class InventoryMgr
    {
        //인벤토리 - 서버에서 받아오는 데이터와 일치시켜야함
        System.Collections.Generic.Dictionary<long, InventoryData> m_dicOwned = new System.Collections.Generic.Dictionary<long, InventoryData>();
        /// <summary>
        /// Holds one equipped item per slot. Entries point at the same objects as m_dicOwned, and
        /// Equip marks their state as Equipped.
        /// </summary>
        System.Collections.Generic.Dictionary<ItemSlot, InventoryData> m_dicEquipped = new System.Collections.Generic.Dictionary<ItemSlot, InventoryData>();
        /// <summary>
        /// Secondary index by equip slot. Items whose type maps to ItemSlot.None are never added,
        /// and each inner map is created on first use.
        /// </summary>
        System.Collections.Generic.Dictionary<ItemSlot, System.Collections.Generic.Dictionary<long, InventoryData>> m_dicParts = new System.Collections.Generic.Dictionary<ItemSlot, System.Collections.Generic.Dictionary<long, InventoryData>>();
        System.Collections.Generic.Dictionary<ItemType, System.Collections.Generic.Dictionary<long, InventoryData>> m_dicTypes = new System.Collections.Generic.Dictionary<ItemType, System.Collections.Generic.Dictionary<long, InventoryData>>();
        System.Collections.Generic.Dictionary<ItemCategory, System.Collections.Generic.Dictionary<long, InventoryData>> m_dicCategories = new System.Collections.Generic.Dictionary<ItemCategory, System.Collections.Generic.Dictionary<long, InventoryData>>();

        /// <summary>
        /// Item index of the potion that UsePotion draws from. Only GetPotionCount sets it.
        /// </summary>
        int m_potionIndex = 0;

        public InventoryMgr()
        {
        }

        public int InventoryCount { get { return m_dicOwned.Count; } }

        /// <summary>
        /// Maps each item type to the slot used for filing and equipping. Upgrade, Potion and
        /// BossSoul all share the Consumable slot, and unlisted types log a warning and get None.
        /// </summary>
        public ItemSlot GetEquipSlot(ItemType type)
        {
            switch (type)
            {
                case ItemType.Gauntlet:
                case ItemType.Blade:
                case ItemType.Lance:
                case ItemType.Dual:
                case ItemType.Hammer:
                case ItemType.Tachi:
                case ItemType.OneHand:
                case ItemType.DualBlade:
                case ItemType.Glaive:
                case ItemType.Axe:
                case ItemType.HandAxe:
                    return ItemSlot.Weapons;
                case ItemType.Upgrade:
                    return ItemSlot.Consumable;
                case ItemType.Head:
                    return ItemSlot.Head;
                case ItemType.Upper:
                    return ItemSlot.Upper;
                case ItemType.Lower:
                    return ItemSlot.Lower;
                case ItemType.Gloves:
                    return ItemSlot.Gloves;
                case ItemType.Boots:
                    return ItemSlot.Boots;
                case ItemType.Cape:
                    return ItemSlot.Cape;
                case ItemType.Necklace:
                    return ItemSlot.Necklace;
                case ItemType.Ring:
                    return ItemSlot.Ring;
                case ItemType.Bracelet:
                    return ItemSlot.Bracelet;
                case ItemType.Potion:
                case ItemType.BossSoul:
                    return ItemSlot.Consumable;
                case ItemType.Shard:
                    return ItemSlot.Shard;
            }

            Debug.LogWarning("Can't equip item type " + type);
            return ItemSlot.None;
        }

        /// <summary>
        /// Clears each inner map before dropping the outer ones, then clears the equipped and owned
        /// maps, which leaves the manager empty. m_potionIndex keeps its last value.
        /// </summary>
        public void Initialize()
        {
            for (int i = 0; i < m_dicParts.Count; i++)
            {
                m_dicParts.ElementAt(i).Value.Clear();
            }

            for (int i = 0; i < m_dicTypes.Count; i++)
            {
                m_dicTypes.ElementAt(i).Value.Clear();
            }

            for (int i = 0; i < m_dicCategories.Count; i++)
            {
                m_dicCategories.ElementAt(i).Value.Clear();
            }

            m_dicParts.Clear();
            m_dicTypes.Clear();
            m_dicCategories.Clear();
            m_dicEquipped.Clear();
            m_dicOwned.Clear();
        }

        /// <summary>
        /// The pool holds types 100 through 104 plus one extra type drawn once from 0 to 10, and
        /// each item draws uniformly from these six entries. For example, with count 3 and extra
        /// type 7, three draws are made from {100, 101, 102, 103, 104, 7}.
        /// </summary>
        public void RandomGenerate(int count)
        {
            List<int> types = new List<int>();

            for (int i = 100; i < 105; i++)
            {
                types.Add(i);
            }

            int valueType = UnityEngine.Random.Range(0, 11);
            types.Add(valueType);

            // Each failed draw is logged and skipped, so fewer than count items can result.
            for (int i = 0; i < count; i++)
            {
                int valueIndex = UnityEngine.Random.Range(0, types.Count);
                int valueRandom = types[valueIndex];


                if (RandomGenerate((ItemType)valueRandom) == false)
                {

                    Debug.LogError("not generate random inven item");
                }
            }
        }

        /// <summary>
        /// Picks one table item of the given type uniformly and generates a single copy. Returns
        /// false when the table has no items of that type or generation fails.
        /// </summary>
        public bool RandomGenerate(ItemType type)
        {
            List<SDataItem> list = SystemDataMgr.Instance.ItemMgr.FindByType(type);
            if (list != null && list.Count > 0)
            {
                int valueIndex = UnityEngine.Random.Range(0, list.Count);
                return Generate(list[valueIndex].Index, 1) != 0;
            }

            return false;
        }

        /// <summary>
        /// Generates one of every table item across sixteen types: 100 through 104 and 0 through
        /// 10.
        /// </summary>
        public void AllGenerate()
        {
            List<int> types = new List<int>();

            for (int i = 100; i < 105; i++)
            {
                types.Add(i);
            }

            for (int i = 0; i < 11; i++)
            {
                types.Add(i);
            }

            for (int i = 0; i < types.Count; i++)
            {
                GenerateTypeAll((ItemType)types[i]);
            }
        }

        /// <summary>
        /// A null table list is skipped silently. Each failed item is logged and the loop
        /// continues.
        /// </summary>
        public void GenerateTypeAll(ItemType type)
        {
            List<SDataItem> list = SystemDataMgr.Instance.ItemMgr.FindByType(type);
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (Generate(list[i].Index, 1) == 0)
                    {
                        Debug.LogError("not generate random inven item");
                    }
                }
            }
        }

        /// <summary>
        /// Returns the new or existing serial number on success, and 0 on failure, for example for
        /// an unknown index.
        /// </summary>
        public long Generate(int index, int count)
        {
            SDataItem item = SystemDataMgr.Instance.ItemMgr.Find(index, false);
            if (item == null)
                return 0;

            // Currency is added to Player and never stored, and the item index is returned as a
            // non-zero success value. A currency of any other type adds nothing but still returns
            // its index.
            if (item.Category == ItemCategory.Currency)
            {
                switch (item.Type)
                {
                    case ItemType.Gold:
                        Player.Instance.Coin += count;
                        break;
                    case ItemType.MemoryShard:
                        Player.Instance.Memoryshard += count;
                        break;
                    case ItemType.BossSoul:
                        Player.Instance.BossSoul += count;
                        break;
                }

                return item.Index;
            }

            long sn;

            // Consumables other than shards stack: their serial number is the item index itself,
            // so repeat grants add to one entry. Everything else gets a fresh serial and exactly
            // one copy whatever count was asked, so granting 5 of a weapon creates one item.
            if (item.Category == ItemCategory.Consumable && item.Type != ItemType.Shard)
            {
                sn = item.Index;
            }
            else
            {
                sn = Util.GenerateSerialNumber();
                count = 1;
            }

            if (SetItem(sn, item, count) == true)
            {
                return sn;
            }

            return 0;
        }

        /// <summary>
        /// Rejects a null item or index 0, so no stored item has index 0. That keeps 0 free as
        /// Generate's failure value.
        /// </summary>
        bool SetItem(long sn, SDataItem item, int count)
        {
            if (item == null || item.Index == 0)
            {
                return false;
            }

            // An existing serial only gains count; its state and its index entries stay as they
            // were.
            if (m_dicOwned.ContainsKey(sn))
            {
                m_dicOwned[sn].item_count += count;
            }
            else
            {
                InventoryData info = new InventoryData();
                info.inven_sn = sn;
                info.item_index = item.Index;
                info.item_count = count;
                info.item_grade = item.Grade;
                info.item_category = item.Category;
                info.item_type = item.Type;
                info.item_group = item.Group;
                info.item_slot = GetEquipSlot(item.Type);
                // New items start in the New state, which CheckNewMarkOwnItmes reports.
                info.item_state = InvenState.New;

                m_dicOwned.Add(sn, info);
                // The same object goes into every index, so later field changes show in all of
                // them. These Add calls run only for a new serial, since Dictionary.Add throws on
                // a duplicate key.
                AddParts(sn, info);
                AddTypes(sn, info);
                AddCategroies(sn, info);
            }

            return true;
        }

        void AddParts(long sn, InventoryData info)
        {
            // Recomputes the slot from the type, which gives the same value as the item_slot set
            // in SetItem.
            ItemSlot slot = GetEquipSlot(info.item_type);
            if (slot != ItemSlot.None)
            {
                if (m_dicParts.ContainsKey(slot))
                {
                    m_dicParts[slot].Add(sn, info);
                }
                else
                {
                    Dictionary<long, InventoryData> dicParts = new Dictionary<long, InventoryData>();
                    dicParts.Add(sn, info);
                    m_dicParts.Add(slot, dicParts);
                }
            }
        }

        void AddTypes(long sn, InventoryData info)
        {
            if (m_dicTypes.ContainsKey(info.item_type))
            {
                m_dicTypes[info.item_type].Add(sn, info);
            }
            else
            {
                System.Collections.Generic.Dictionary<long, InventoryData> dicTypes = new System.Collections.Generic.Dictionary<long, InventoryData>();
                dicTypes.Add(sn, info);
                m_dicTypes.Add(info.item_type, dicTypes);
            }
        }

        void AddCategroies(long sn, InventoryData info)
        {
            if (m_dicCategories.ContainsKey(info.item_category))
            {
                m_dicCategories[info.item_category].Add(sn, info);
            }
            else
            {
                System.Collections.Generic.Dictionary<long, InventoryData> dicCategories = new System.Collections.Generic.Dictionary<long, InventoryData>();
                dicCategories.Add(sn, info);
                m_dicCategories.Add(info.item_category, dicCategories);
            }
        }

        public InventoryData GetEquippedItem(ItemSlot slot)
        {
            InventoryData data = null;
            if (m_dicEquipped.TryGetValue(slot, out data))
            {
                return data;
            }
            return null;
        }

        public SDataItem GetEquippedItemData(ItemSlot slot)
        {
            InventoryData equip = GetEquippedItem(slot);
            if (equip != null)
            {
                return SystemDataMgr.Instance.ItemMgr.Find(equip.item_index, false);
            }
            return null;
        }

        public ElementType GetEquippedWeaponElement()
        {
            // Requires a weapon to be equipped; with none, the dictionary indexer throws
            // KeyNotFoundException.
            SDataItem equip = SystemDataMgr.Instance.ItemMgr.Find(m_dicEquipped[ItemSlot.Weapons].item_index, false);
            return equip.ElementType;
        }

        public AbnormalType GetEquippedWeaponAbnormal()
        {
            // Has the same precondition as GetEquippedWeaponElement.
            SDataItem equip = SystemDataMgr.Instance.ItemMgr.Find(m_dicEquipped[ItemSlot.Weapons].item_index, false);
            return equip.AbnormalType;
        }

        public List<InventoryData> GetEquippedItems()
        {
            // Returns a copy, so changing the list does not change what is equipped.
            return m_dicEquipped.Values.ToList();
        }

        /// <summary>
        /// Returns null for a slot that never held an item. Once that slot's items are removed it
        /// returns an empty list, because inner maps are kept.
        /// </summary>
        public List<InventoryData> GetPartsItems(ItemSlot slot)
        {
            if (m_dicParts.ContainsKey(slot))
            {
                return m_dicParts[slot].Values.ToList();
            }
            return null;
        }

        public List<InventoryData> GetTypeItems(ItemType type)
        {
            if (m_dicTypes.ContainsKey(type))
            {
                return m_dicTypes[type].Values.ToList();
            }
            return null;
        }

        /// <summary>
        /// Unknown serials are ignored.
        /// </summary>
        public void Equip(long sn)
        {
            InventoryData info = FindItem(sn);
            if (info != null)
            {
                Equip(info);
            }
        }

        public void Equip(InventoryData info)
        {
            // The slot is emptied first and any previous item there is marked Checked, so the Add
            // below cannot hit a duplicate key.
            UnEquip(info.item_slot);
            info.item_state = InvenState.Equipped;
            m_dicEquipped.Add(info.item_slot, info);
        }

        public void UnEquip(ItemSlot slot)
        {
            InventoryData info = GetEquippedItem(slot);
            if (info != null)
            {
                info.item_state = InvenState.Checked;
                m_dicEquipped.Remove(slot);
            }
        }

        public bool CheckNewMarkOwnItmes()
        {
            foreach (var it in m_dicOwned.Values)
            {
                if (it.item_state == InvenState.New)
                    return true;
            }

            return false;
        }

        public InventoryData FindItem(long sn)
        {
            if (m_dicOwned.ContainsKey(sn))
            {
                return m_dicOwned[sn];
            }

            return null;
        }

        public void RemoveItem(long sn)
        {
            if (m_dicOwned.ContainsKey(sn))
            {
                InventoryData info = m_dicOwned[sn];

                // An equipped item stays in place with no error; UnEquip must run first to remove
                // it.
                if (info.item_state == InvenState.Equipped)
                {
                    return;
                }

                if (m_dicParts.ContainsKey(info.item_slot))
                {
                    m_dicParts[info.item_slot].Remove(sn);
                }

                if (m_dicTypes.ContainsKey(info.item_type))
                {
                    m_dicTypes[info.item_type].Remove(sn);
                }

                if (m_dicCategories.ContainsKey(info.item_category))
                {
                    m_dicCategories[info.item_category].Remove(sn);
                }

                m_dicOwned.Remove(sn);
            }
        }

        public void RemoveTypes(ItemType type)
        {
            if (m_dicTypes.ContainsKey(type))
            {
                // Values are copied into a list first because RemoveItem changes the inner map
                // during the loop. Equipped items of the type remain.
                List<InventoryData> types = m_dicTypes[type].Values.ToList();
                if (types != null)
                {
                    for (int i = 0; i < types.Count; i++)
                    {
                        RemoveItem(types[i].inven_sn);
                    }

                    types.Clear();
                    types = null;
                }
            }
        }

        /// <summary>
        /// Sets an owned item's count and removes the item at zero, though RemoveItem keeps an
        /// equipped item. Returns true whenever the serial is owned, even if removal was refused,
        /// and false for null, index 0 or unknown serials.
        /// </summary>
        public bool ChangeInvenCount(InventoryData info, int count)
        {
            if (info == null || info.item_index == 0)
            {
                return false;
            }

            if (m_dicOwned.ContainsKey(info.inven_sn))
            {
                if (count == 0)
                {
                    RemoveItem(info.inven_sn);
                }
                else
                {
                    // A rise in count marks the item New again: going from 2 to 5 sets New, while
                    // going from 5 to 2 keeps the current state.
                    if (count > info.item_count)
                    {
                        info.item_state = InvenState.New;
                    }

                    info.item_count = count;
                    m_dicOwned[info.inven_sn] = info;
                    // These indexers expect type and category maps to exist for the item, which
                    // SetItem ensures for anything in m_dicOwned. m_dicParts is not touched
                    // because it holds the same object.
                    m_dicTypes[info.item_type][info.inven_sn] = info;
                    m_dicCategories[info.item_category][info.inven_sn] = info;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Sums the counts of every potion type held. Stacking potions use their item index as
        /// serial, so FindItem can look them up by index.
        /// </summary>
        public int GetPotionCount()
        {
            List<SDataItem> list = SystemDataMgr.Instance.ItemMgr.FindByType(ItemType.Potion);
            if (list == null || list.Count == 0)
            {
                return 0;
            }

            // Defaults to the first table potion, then switches to the first potion held with a
            // positive count. With table potions A held at 0 and B at 3, A changes nothing, B
            // becomes the index and the total is 3.
            m_potionIndex = list[0].Index;
            int total = 0;

            for (int i = 0; i < list.Count; i++)
            {
                InventoryData temp = FindItem(list[i].Index);
                if (temp != null)
                {
                    if (total == 0 && temp.item_count > 0)
                        m_potionIndex = list[i].Index;
                    total += temp.item_count;
                }
            }

            return total;
        }

        /// <summary>
        /// Uses the index from the last GetPotionCount call, so that call must come first. A count
        /// that reaches 0 leaves the entry in the inventory.
        /// </summary>
        public void UsePotion()
        {
            InventoryData temp = FindItem(m_potionIndex);
            if (temp != null && temp.item_count > 0)
            {
                temp.item_count -= 1;
            }
        }

    }
}
