/*
 * Defense buff. Each tick takes a scratch Ability from AbilityCalculator, fills it with a fraction
 * of the target's current defense and four resist values, and adds it to the target's Ability.
 * Stop removes that same object and hands it back to AbilityCalculator.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SA2
{
    // Ass+방어 와 관련된 효과
    public class Affect_DefenseUp : Affect
    {
        private Ability defenseUp;

        public override void Init(MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 attack_dir)
        {
            defenseUp = null;
            base.Init(creator, target, action_type, affect_data, attack_dir);
        }

        protected override void Act()
        {
            defenseUp = AbilityCalculator.GetAbilityVariable();

            // Example: DefenseRate 2000 gives 0.2, so a defense of 500 adds 100.
            float rate = (float)(affectData.DefenseRate) * 0.0001f;
            defenseUp.DefensePower = target.Ability.DefensePower * rate;
            defenseUp.FireResist = target.Ability.FireResist * rate;
            defenseUp.WindResist = target.Ability.WindResist * rate;
            defenseUp.ElectronicResist = target.Ability.ElectronicResist * rate;
            defenseUp.DarknessResist = target.Ability.DarknessResist * rate;

            target.Ability.Add(defenseUp);

            Debug.Log("Start DefenseUp " + Time.realtimeSinceStartup);
        }

        public override void Stop()
        {
            base.Stop();

            target.Ability.Remove(defenseUp);

            AbilityCalculator.RefundAbilityVariable(defenseUp);

            Debug.Log("End DefenseUp " + Time.realtimeSinceStartup);
        }
    }
}
