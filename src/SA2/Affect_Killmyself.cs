/*
 * A damage affect whose calculated physical damage is zero. Everything else, including how the
 * result is applied, comes from Affect_Damage.
 */
using UnityEngine;

namespace SA2
{
    public class Affect_KillMySelf : Affect_Damage
    {
        public Affect_KillMySelf()
        {
        }

        public override void Init(MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 trail_dir)
        {
            base.Init(creator, target, action_type, affect_data, trail_dir);
        }

        /// <summary>
        /// Overrides the base calculation without calling it, so no groggy amount is computed here,
        /// unlike in Affect_Poison.
        /// </summary>
        protected override void CalculateDamage()
        {
            physicalDamage = 0;
        }
    }
}
