/*
 * Makes the target invincible for the affect data's HoldTime when the affect acts. There is no
 * Stop override, so the duration comes only from the value passed to Invincible.
 */
using UnityEngine;

namespace SA2
{
    public class Affect_Invincible : Affect
    {
        public Affect_Invincible()
        {
        }

        public override void Init(MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 attack_dir)
        {
            base.Init(creator, target, action_type, affect_data, attack_dir);
        }

        protected override void Act()
        {
            target.Invincible(affectData.HoldTime);
        }
    }
}
