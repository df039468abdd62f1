/*
 * Area action placed on the ground. It snaps its position onto the surface under a point, both at
 * Init and when it is chained as a next action.
 */
using UnityEngine;

namespace SA2
{
    public class FloorAction : AloneAction
    {
        public override void Init(MoveController creator, MoveController target, SDataAction action_data)
        {
            base.Init(creator, target, action_data);
            this.PutOnGround(this.cachedTransform.position);
        }

        public void PutOnGround(Vector3 pos)
        {
            Vector3 ground = pos;
            bool ground_contact = Util.GetGroundContact(pos, out ground);
            if (ground_contact == true)
            {
                // Example: ground found at y 3 places the action at y 3.2.
                ground.y = ground.y + 0.2f; // cliff에서 떨어지지 않게.
            }
            this.cachedTransform.position = ground;
        }
    }
}
