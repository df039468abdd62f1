/*
 * Deals damage proportional to the target's max health and, on Stop, switches off the target's
 * Poison abnormal status. CalculateDamage sets the base's physicalDamage and feeds it to
 * CalculateGroggy. Act keeps the base behaviour and only adds logging.
 */
using UnityEngine;

namespace SA2
{
    public class Affect_Poison : Affect_Damage
    {
        public Affect_Poison()
        {
        }

        public override void Init(MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 trail_dir)
        {
            base.Init(creator, target, action_type, affect_data, trail_dir);
        }

        protected override void CalculateDamage()
        {
            // PoisonRate is in hundredths of a percent. A rate of 100 against 1000 max health
            // gives 1000 * 100 * 0.0001 = 10 damage.
            physicalDamage = target.HP.maxHealth * (float)affectData.PoisonRate * 0.0001f;
            CalculateGroggy(physicalDamage);
        }

        protected override void Act()
        {
            base.Act();
            Debug.Log("Apply Poison " + Time.realtimeSinceStartup);
        }

        public override void Stop()
        {
            base.Stop();
            // The status cleanup is skipped when the target or its Status is null, or when no
            // Poison entry exists.
            if ( target != null && target.Status != null )
            {
                Abnormal poison = target.Status.GetAbnormal(AbnormalType.Poison);
                if (poison != null)
                {
                    poison.Deactivate();
                    Debug.Log("End Poison " + Time.realtimeSinceStartup);
                }
            }
        }
    }
}
