/*
 * A Unity component that only holds Inspector-assigned references to the system data assets, one
 * field per table kind. It has no behaviour of its own, so the code that reads these fields
 * decides when each table is loaded into its manager.
 */
using UnityEngine;

namespace SA2
{
    public class ComSDataPrefabList : MonoBehaviour
    {
        public SystemData_Player player;
        public SystemData_PlayerAction playerAction;
        public SystemData_Skill playerSkill;
        public SystemData_PlayerAffect playerAffect;
        public SystemData_NPC npc;
        public SystemData_Monster monster;
        public SystemData_MonsterAction monsterAction;
        public SystemData_MonsterAffect monsterAffect;
        public SystemData_Item item;
        public SystemData_ItemLookup lookup;
        public SystemData_Popup popup;
        public SystemData_Quest quest;
        public SystemData_ComboAttack comboattack;
        public SystemData_BoxDrop boxdrop;
        public SystemData_Localize localize;
    }
}
