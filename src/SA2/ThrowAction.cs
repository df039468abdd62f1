/*
 * Lobbed projectile flown by physics. Init aims at the target or at a point Distance ahead and
 * pitches up by Angle. It asks TrajectoryHelper for a launch velocity toward the ground under that
 * point and gives it to a non-kinematic rigidbody. Update counts down the expected flight time and
 * calls OnArrive once.
 */
using UnityEngine;

namespace SA2
{
    // 포물선 궤도를 가진 잭, 냉각구사용.
    public class ThrowAction : MoveAction
    {
        TrajectoryHelper trajectoryHelper;
        float holdTime = -1f;

        public override void Init(MoveController creator, MoveController target, SDataAction action_data)
        {
            base.Init(creator, target, action_data);

            trajectoryHelper = gameObject.AddComponent<TrajectoryHelper>();
            if (trajectoryHelper != null)
            {
                Vector3 targetPos = Vector3.zero;

                if (action_data.Aim == true && target != null)
                {
                    targetPos = target.GetCenter();
                    this.cachedTransform.forward = targetPos - creator.CachedTransform.position;
                }
                else
                {
                    targetPos = this.cachedTransform.position + (this.cachedTransform.forward * action_data.Distance);
                }

                // Rotating by 360 - Angle about the local X axis pitches the nose up by Angle
                // degrees.
                this.cachedTransform.rotation = this.cachedTransform.rotation * Quaternion.Euler(new Vector3(360 - actionData.Angle, 0f, 0f));
                Vector3 ground = targetPos;
                Util.GetGroundContact(targetPos, out ground);
                Vector3 speed = trajectoryHelper.GetVelocityWithAngleAndTarget(this.cachedTransform, ground, this.actionData.Angle);

                if (GetComponent<Rigidbody>() != null)
                {
                    GetComponent<Rigidbody>().mass = 1;
                    GetComponent<Rigidbody>().isKinematic = false;
                    GetComponent<Rigidbody>().velocity = speed;
                }

                this.holdTime = 1f; // 현재 위치에서 지형을 뚫고 지나가기에 목표 지점까지 커버 못하기애.
                // Flight time from the helper plus the 1 s margin; for example, 1.2 s of flight
                // gives 2.2 s.
                this.holdTime += trajectoryHelper.TimeToReachTarget(speed, this.actionData.Angle, this.cachedTransform.position.y, ground.y);
            }
        }

        protected override void Update()
        {
            // base.Update keeps lastPosition current for the trail direction that affects receive.
            base.Update();

            if (this.holdTime > 0f)
            {
                this.holdTime -= Time.deltaTime;
                if (this.holdTime <= 0f)
                {
                    this.OnArrive();
                    // Setting -1 stops the countdown, so this timer calls OnArrive only once.
                    this.holdTime = -1f;
                }
            }
        }
    }
}
