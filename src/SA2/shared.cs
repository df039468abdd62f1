/*
 * Defines three shared enums for menu screens, quest categories and item kinds. ItemType spaces
 * its values into numbered bands (weapons from 0, armor from 100, accessories from 200, and so
 * on).
 */
using System;
using UnityEngine;

namespace SA2
{
    [Serializable]
    public enum MenuType
    {
        /// <summary>
        /// Main starts at 0, so MAX comes out as 14, the number of real menus.
        /// </summary>
        None = -1,
        Main,
        Proof,
        Trial,
        Multi,
        Acheivement,
        Skill,
        Inven,
        Anvil,
        Market,
        Shop,
        Setting,
        NewGamePlus,
        DLC1,
        DLC1_Buy,
        MAX
    }

    [Serializable]
    public enum QuestType
    {
        /// <summary>
        /// MAX ends up as 3, the count of quest kinds from Main upward.
        /// </summary>
        None = -1,
        Main,
        Proof,
        Trial,
        MAX
    }

    public enum ItemType
    {
        None = -1,
        Gauntlet,
        Blade,
        Lance,
        Dual,
        Hammer,
        Tachi,
        OneHand,
        DualBlade,
        Glaive,
        Axe,
        HandAxe,
        /// <summary>
        /// MaxWeapon is 11, one past the last weapon, Axe being 10 and HandAxe 10 as well? No:
        /// HandAxe is 10, so MaxWeapon equals the weapon count.
        /// </summary>
        MaxWeapon,
        /// <summary>
        /// Each explicit value restarts numbering, so adding a member in one band shifts only the
        /// later members of that band.
        /// </summary>
        Head = 100,
        Upper,
        Lower,
        Gloves,
        Boots,
        Cape,
        Necklace = 200,
        Ring,
        Bracelet,
        Material = 300,
        WeaponUpgrade,
        ArmorUpgrade,
        Buff,
        Recovery,
        Revive,
        Shard,
        Summon,
        Hide,
        AddCrackSlot,
        ChargeEco,
        Rescue,
        Box,
        Exp,
        Shootable = 350,
        BloodMemory,
        Salvation,
        ShardOffensive = 400,
        ShardDefensive,
        ShardAssisted,
        Potion,
        Gold = 500,
        Gem,
        MemoryShard,
        SkillPoint,
        Upgrade,
        BossSoul,
        KeyItem = 600,
        Consumable = 800,
        Permanent,
        Item = 10000,
        Group
    }
}
