/*
 * Grants the target a full parry value for the affect's lifetime, using a pooled Ability object.
 * Act takes the object from AbilityCalculator, sets Parry to 1 and adds it to the target. Stop
 * removes that same stored object and hands it back to the pool.
 */
using UnityEngine;

namespace SA2
{
    public class Affect_Parry : Affect
    {
        Ability parry;

        public Affect_Parry()
        {
        }

        public override void Init(MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 attack_dir)
        {
            // Cleared on each Init, so the field holds no pooled object until Act runs.
            parry = null;
            base.Init(creator, target, action_type, affect_data, attack_dir);
        }

        protected override void Act()
        {
            parry = AbilityCalculator.GetAbilityVariable();
            parry.Parry = 1.0f;
            target.Ability.Add(parry);
            Debug.Log("Start Parry " + Time.realtimeSinceStartup);
        }

        public override void Stop()
        {
            base.Stop();
            target.Ability.Remove(parry);

            AbilityCalculator.RefundAbilityVariable(parry);
            Debug.Log("End Parry " + Time.realtimeSinceStartup);
        }
    }
}
