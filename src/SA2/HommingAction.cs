/*
 * Homing projectile moved by hand in FixedUpdate. Its rigidbody is made kinematic, and each
 * physics step turns its direction a little toward the target's centre, or keeps it straight ahead
 * when there is no target. OnArrive fires once the travelled distance reaches the data's Distance,
 * or when MoveAction's collision handling ends the flight.
 */
using UnityEngine;

namespace SA2
{
    // 마법진작동.                  
    public class HommingAction : MoveAction
    {
        private MoveController targetController;
        private Vector3 curDir = Vector3.zero;
        private float mileage = 0f; // (원위치로부터) 움직인 거리.

        public override void Init(MoveController creator, MoveController target, SDataAction action_data)
        {
            base.Init(creator, target, action_data);
            this.targetController = target;
            Vector3 pos = this.cachedTransform.position;
            Vector3 tpos = Vector3.zero;
            if (this.targetController != null)
            {
                tpos = this.targetController.CachedTransform.position;
            }
            else
            {
                tpos = this.cachedTransform.position + (this.cachedTransform.forward * action_data.Distance);
            }

            curDir = tpos - pos;
            curDir.Normalize();
            mileage = 0f;

            if (GetComponent<Rigidbody>() != null)
            {
                GetComponent<Rigidbody>().isKinematic = true;
            }
        }

        void FixedUpdate()
        {
            Vector3 pos = this.cachedTransform.position;
            // Target이 있을 시 타겟 방향, 없을 시 물리적으로 이동한다.
            Vector3 tpos = Vector3.zero;
            if (this.targetController != null)
            {
                tpos = this.targetController.GetCenter();
            }
            else
            {
                // Without a target the aim point moves with the object, so the path stays straight
                // ahead.
                tpos = base.transform.position + base.transform.forward * this.actionData.Distance;
            }
            Vector3 newDir = tpos - pos;
            newDir.Normalize();
            // Steering blend: a larger Angle turns more slowly. Example: Angle 10, curDir (1,0,0)
            // and newDir (0,0,1) add (0.1,0,0.1), which gives about (0.996,0,0.090) after
            // normalising.
            curDir += (curDir + newDir) / (float)this.actionData.Angle;
            curDir.Normalize();

            Vector3 dpos = curDir * (Time.fixedDeltaTime * this.actionData.Speed);
            // Mileage counts path length, so a curving flight ends before covering Distance in a
            // straight line.
            mileage += dpos.magnitude;
            this.cachedTransform.position = pos + dpos;
            this.cachedTransform.forward = dpos;

            if (mileage >= this.actionData.Distance)
            {
                OnArrive();
            }
        }
    }
}
