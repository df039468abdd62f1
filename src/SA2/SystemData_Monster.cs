/*
 * Describes monster records for a data set: each SDataMonster carries level, type enums, HP,
 * per-status resistances and affect names, drop-table indices with repeat counts, an Ability and
 * resource names. A monster action class that adds nothing to SystemData_Action is declared
 * alongside.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using UnityEngine;

namespace SA2
{
    [Serializable]
    public class SystemData_Monster : SystemData_Base
    {
        [SerializeField] public SDataMonster[] data;
    }

    [Serializable]
    public class SDataMonster
    {
        [SerializeField] public int Index;                      // 일련번호 
        [SerializeField] public string Name;                   // 이름
        [SerializeField] public string Group;                   // 그룹
        [SerializeField] public int Level;                      // 레벨
        [SerializeField] public Tribe Tribe;                     // 종족
        [SerializeField] public ElementType ElementType;        // 속성
        [SerializeField] public AbnormalType AbnormalType;      // 이상상태
        [SerializeField] public int GuardLevel;                 // 경비병 레벨
        [SerializeField] public int MaxHP;
        [SerializeField] public int GroggyResist;               // 그로기 저항
        [SerializeField] public int StunResist;                 // 스턴 저항
        [SerializeField] public int WeakResist;                 // 약화 저항
        [SerializeField] public int PoisonResist;               // 독 저항
        [SerializeField] public int ExplosionResist;            // 폭발 저항
        [SerializeField] public bool BackAttackable;            // 뒤에서 공격
        [SerializeField] public int BoxDropIndex;
        [SerializeField] public int DropLoopCount;               // 반복횟수 
        [SerializeField] public int BonusDropIndex;              // 보너스 
        [SerializeField] public int BonusDropLoopCount;      // 보너스 반복횟수 
        [SerializeField] public int[] PartsDropIndices;      // 부품 
        [SerializeField] public int[] PartsLoopCounts;      // 부품 반복횟수
        /// <summary>
        /// Created with each instance, so code that builds an SDataMonster in script gets a
        /// non-null Ability until Clear runs.
        /// </summary>
        [SerializeField] public Ability Ability = new Ability();
        /// <summary>
        /// Affect and resource strings start empty rather than null when an instance is constructed
        /// in code.
        /// </summary>
        [SerializeField] public string GroggyAffect = string.Empty;
        [SerializeField] public string StunAffect = string.Empty;
        [SerializeField] public string WeakAffect = string.Empty;
        [SerializeField] public string PoisonAffect = string.Empty;
        [SerializeField] public string ExplosionAffect = string.Empty;
        [SerializeField] public string Resource = string.Empty;
        [SerializeField] public string Icon = string.Empty;
        [SerializeField] public string Localize = string.Empty;

        /// <summary>
        /// Only the Ability reference is dropped; every other field keeps its value, and after this
        /// call Ability reads null.
        /// </summary>
        public void Clear()
        {
            this.Ability = null;
        }
    }

    /// <summary>
    /// Declares no members of its own, so serialized monster actions use the SystemData_Action
    /// layout as is.
    /// </summary>
    [Serializable]
    public class SystemData_MonsterAction : SystemData_Action
    {
    }
}
