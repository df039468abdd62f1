/*
 * Puts the target into a groggy state when the affect acts. On Stop it runs the base stop first,
 * then releases groggy on the controller and ends it in the target's Status.
 */
using UnityEngine;

namespace SA2
{
	public class Affect_Groggy : Affect
	{
        public Affect_Groggy()
        {
        }

        public override void Init(MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 attack_dir)
        {
            base.Init(creator, target, action_type, affect_data, attack_dir);
        }

        protected override void Act()
        {
            target.MakeGroggy();
            Debug.Log("Apply Groggy " + Time.realtimeSinceStartup);
        }

        public override void Stop()
        {
            base.Stop();
            // ReleaseGroggy undoes MakeGroggy on the controller, and EndGroggy closes the matching
            // entry held by Status. Both run after base.Stop.
            target.ReleaseGroggy();
            target.Status.EndGroggy();
            Debug.Log("End Groggy " + Time.realtimeSinceStartup);
        }
    }
}
