/*
 * Raises the target's attack, element and abnormal power by a share of their values at the moment
 * Act runs. The bonus lives in a pooled Ability object, which Stop removes from the target and
 * returns to AbilityCalculator.
 */
using UnityEngine;

namespace SA2
{
    public class Affect_PowerUp : Affect
    {
        Ability powerUp;

        public Affect_PowerUp()
        {
        }

        public override void Init(MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 attack_dir)
        {
            powerUp = null;
            base.Init(creator, target, action_type, affect_data, attack_dir);
        }

        protected override void Act()
        {
            powerUp = AbilityCalculator.GetAbilityVariable();

            // AttackRate is in hundredths of a percent. A rate of 2000 gives 0.2, so attack power
            // 50 yields a bonus of 10.
            float rate = affectData.AttackRate * 0.0001f;
            // The bonus is computed once, when Act runs, and later changes to the target's values
            // do not alter it. Stop removes this same object.
            powerUp.AttackPower = target.Ability.AttackPower * rate;
            powerUp.ElementPower = target.Ability.ElementPower * rate;
            powerUp.AbnormalPower = target.Ability.AbnormalPower * rate;
            target.Ability.Add(powerUp);
            Debug.Log("Start PowerUp " + Time.realtimeSinceStartup);
        }

        public override void Stop()
        {
            base.Stop();
            target.Ability.Remove(powerUp);

            AbilityCalculator.RefundAbilityVariable(powerUp);
            Debug.Log("End PowerUp " + Time.realtimeSinceStartup);
        }
    }
}
