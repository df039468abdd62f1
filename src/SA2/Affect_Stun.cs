/*
 * Stuns the target when the affect acts. Stop runs the base stop, releases the stun on the
 * controller, and then deactivates the Stun abnormal entry in the target's Status if one exists.
 */
using UnityEngine;

namespace SA2
{
	public class Affect_Stun : Affect
	{
        public Affect_Stun()
        {
        }

        public override void Init(MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 attack_dir)
        {
            base.Init(creator, target, action_type, affect_data, attack_dir);
        }

        protected override void Act()
        {
            target.MakeStun();
            Debug.Log("Start Stun " + Time.realtimeSinceStartup);
        }

        public override void Stop()
        {
            base.Stop();
            target.ReleaseStun();

            // The Status cleanup only happens when a Stun entry exists. The controller release
            // above runs in every case.
            if (target != null && target.Status != null)
            {
                Abnormal stun = target.Status.GetAbnormal(AbnormalType.Stun);
                if (stun != null)
                {
                    stun.Deactivate();
                    Debug.Log("End Stun " + Time.realtimeSinceStartup);
                }
            }
        }
    }
}
