using System;
using UnityEngine;

namespace SA2
{
    [Serializable]
    public class SystemData_Skill : SystemData_Base
    {
        [SerializeField] public SDataSkill[] data;
    }

    /// <summary>
    /// Skill bonuses for one skill level; Ability.SkillValues holds one value per SkillType.
    /// </summary>
    [Serializable]
    public class SDataSkill
    {
        [SerializeField] public int level;
        [SerializeField] public Ability Ability = new Ability();

        public void Clear()
        {
            this.Ability = null;
        }
    }
}
