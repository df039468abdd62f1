/*
 * Explosion damage. It replaces the damage calculation with a share of the target's maximum
 * health, skipping parry, guard and all modifiers. On Stop it deactivates the target's Explosion
 * abnormal.
 */
using UnityEngine;

namespace SA2
{
    // 폭돌 발생시의 Effect
    public class Affect_Explosion : Affect_Damage
    {
        public override void Init(MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 attack_dir)
        {
            base.Init(creator, target, action_type, affect_data, attack_dir);
        }

        protected override void CalculateDamage()
        {
            // Example: maxHealth 10000 and ExplosionRate 500 give 500 damage. Groggy damage still
            // follows the Direct-action rule in CalculateGroggy.
            physicalDamage = target.HP.maxHealth * affectData.ExplosionRate * 0.0001f;
            this.CalculateGroggy(this.physicalDamage);
        }

        protected override void Act()
        {
            base.Act();
            Debug.Log("Start Explosion " + Time.realtimeSinceStartup);
        }

        public override void Stop()
        {
            base.Stop();

            if (this.target != null && this.target.Status != null)
            {
                Abnormal abnormal = this.target.Status.GetAbnormal(AbnormalType.Explosion);
                if (abnormal != null)
                {
                    abnormal.Deactivate();
                    Debug.Log("End Explosion " + Time.realtimeSinceStartup);
                }
            }
        }
    }
}
