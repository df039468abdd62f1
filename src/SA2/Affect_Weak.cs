/*
 * Lowers the target's attack and element power by a share of their values at the time Act runs,
 * through a pooled Ability object. Act passes the object to the target's Ability.Remove, and Stop
 * passes the same object to Add before returning it to AbilityCalculator. Stop then deactivates
 * any Weak abnormal entry.
 */
using UnityEngine;

namespace SA2
{
    public class Affect_Weak : Affect
    {
        Ability weaken;

        public Affect_Weak()
        {
        }

        public override void Init(MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 attack_dir)
        {
            weaken = null;
            base.Init(creator, target, action_type, affect_data, attack_dir);
        }

        protected override void Act()
        {
            weaken = AbilityCalculator.GetAbilityVariable();

            // WeakRate is in hundredths of a percent. A rate of 3000 gives 0.3, so attack power
            // 100 yields 30.
            float rate = affectData.WeakRate * 0.0001f;
            weaken.AttackPower = target.Ability.AttackPower * rate;
            weaken.ElementPower = target.Ability.ElementPower * rate;
            // Uses Remove here and Add in Stop, the reverse of Affect_PowerUp, so the two calls
            // balance over the affect's lifetime.
            target.Ability.Remove(weaken);
            Debug.Log("Start Weak " + Time.realtimeSinceStartup);
        }

        public override void Stop()
        {
            base.Stop();
            target.Ability.Add(weaken);
            AbilityCalculator.RefundAbilityVariable(weaken);

            if (target != null && target.Status != null)
            {
                Abnormal weak = target.Status.GetAbnormal(AbnormalType.Weak);
                if (weak != null)
                {
                    weak.Deactivate();
                    Debug.Log("End Weak " + Time.realtimeSinceStartup);
                }
            }
        }
    }
}
