using System;
using UnityEngine;

namespace SA2
{
    [Serializable]
    public class SystemData_Item : SystemData_Base
    {
        [SerializeField] public SDataItem[] data;
    }

    /// <summary>
    /// One item row. The stat columns of the item table (attack, element, abnormal and defense
    /// power, resists, skill values) are held together in Ability.
    /// </summary>
    [Serializable]
    public class SDataItem
    {
        [SerializeField] public int Index;
        [SerializeField] public ItemCategory Category;
        [SerializeField] public ItemType Type;
        [SerializeField] public string Group;
        [SerializeField] public int Grade;
        [SerializeField] public int SellPrice;
        [SerializeField] public ElementType ElementType;
        [SerializeField] public AbnormalType AbnormalType;
        [SerializeField] public int GuardLevel;
        /// <summary>
        /// Non-null until Clear runs, like SDataMonster.Ability.
        /// </summary>
        [SerializeField] public Ability Ability = new Ability();
        [SerializeField] public string Prefab = string.Empty;
        [SerializeField] public string IconName = string.Empty;
        [SerializeField] public string Localize = string.Empty;

        /// <summary>
        /// Drops only Ability; every other field keeps its value.
        /// </summary>
        public void Clear()
        {
            this.Ability = null;
        }
    }
}
