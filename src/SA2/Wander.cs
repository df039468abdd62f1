/*
 * Circles the target at keepDistance. It picks a point on that ring offset by angle degrees from
 * the agent's current bearing, walks there on the NavMeshAgent while turning to face the target,
 * and switches to the mirrored point each time it arrives. The strafe direction, relative to the
 * agent's facing, drives the RunAniX and RunAniY blend each frame. The action succeeds if the
 * target gets too far away and otherwise ends after a random hold time. OnStop and OnPause zero
 * the animator floats and halt navigation.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace SA2
{
    [Name("Wander")]
    [Category("SA2/Movement")]
    public class Wander : SA_ActionTask
    {
        public enum WanderDir
        {
            Random,
            Left,
            Right,
        }

        public WanderDir wanderDir;
        public BBParameter<float> speed = 4;
        public BBParameter<float> keepDistance = 5;
        public int minHoldTime = 2;
        public int maxHoldTime = 4;
        /// <summary>
        /// The offset in degrees around the target's vertical axis. Its sign picks the side, and it
        /// is flipped after each arrival.
        /// </summary>
        float angle = 20;
        float holdTime;
        string stateName = "Neutral";
        float transitTime = 0.2f;

        Vector3 destPos = Vector3.zero;

        MoveController targetController;

        protected override string info
        {
            get
            {
                return "Wander";
            }
        }

        protected override void OnExecute()
        {
            targetController = agent.TargetController as MoveController;
            if ( targetController == null || !targetController.IsAlive )
            {
                EndAction(false);
                return;
            }

            AnimatorStateInfo animatorStateInfo = characterAnimator.GetCurrentAnimatorStateInfo(layerIndex);
            characterAnimator.CrossFade(stateName, transitTime / animatorStateInfo.length, layerIndex);
            characterAnimator.SetFloat("RunSpeed", 0);
            characterAnimator.SetFloat("Speed", 1.0f);

            naviAgent.speed = speed.value;

            switch (wanderDir)
            {
                case WanderDir.Random:
                    // Random.Range(0, 2) with ints returns 0 or 1, giving each side even odds. A
                    // result of 0 makes the offset negative.
                    angle = (Random.Range(0, 2) <= 0 ? -angle : angle);
                    break;
                case WanderDir.Left:
                    break;
                case WanderDir.Right:
                    angle = -angle;
                    break;
            }
            destPos = GetWanderPosition();

            // Ints exclude the upper bound, hence the +1. With the defaults, the hold time is 2, 3
            // or 4 seconds.
            holdTime = Random.Range(minHoldTime, maxHoldTime + 1);

            agent.Move(Vector3.zero);
        }

        Vector3 GetWanderPosition()
        {
            // The direction from target to agent is scaled to keepDistance. With keepDistance 5
            // and the agent due south of the target, the base point is 5 units south of it before
            // the rotation by angle.
            Vector3 destination = Util.GetFlatDirection(targetController.CachedTransform.position, agent.CachedTransform.position) * keepDistance.value;
            Vector3 position = targetController.CachedTransform.position + Quaternion.Euler(0, angle, 0) * destination;
            // The rotated point is passed through Util.GetGroundContact, which writes the result
            // back into position.
            Util.GetGroundContact(position, out position);
            return position;
        }

        protected override void OnUpdate()
        {
            Vector3 dir = Util.GetFlatDirection(agent.CachedTransform.position, targetController.CachedTransform.position);
            Quaternion q = Quaternion.LookRotation(dir, Vector3.up);
            // Turns quickly toward the target, at 10 times deltaTime, so the agent strafes while
            // facing it.
            agent.CachedTransform.rotation = Quaternion.Slerp(agent.CachedTransform.rotation, q, Time.deltaTime * 10.0f);

            Vector3 forward = Util.GetFlatVector3(agent.CachedTransform.forward);
            Vector3 right = Util.GetFlatVector3(agent.CachedTransform.right);
            Vector3 targetDir = Util.GetFlatDirection(agent.CachedTransform.position, destPos);

            float forDot = Vector3.Dot(targetDir, forward);
            float rightDot = Vector3.Dot(targetDir, right);

            // Forward and back win over sideways because they are checked first. With bias 0.5, a
            // destination whose forward dot is between -0.5 and 0.5 is classed by its right dot,
            // and one that matches neither keeps a zero direction.
            const float bias = 0.5f;
            float otherBias = 1 - bias;

            Vector2 curDirection = Vector2.zero;
            if (forDot > bias )
            {
                curDirection.y = 1;
            }
            else if (forDot < -bias)
            {
                curDirection.y = -1;
            }
            else if (rightDot < -otherBias)
            {
                curDirection.x = -1;
            }
            else if (rightDot > otherBias)
            {
                curDirection.x = 1;
            }

            curDirection.Normalize();

            float curX = characterAnimator.GetFloat("RunAniX");
            // Using Time.deltaTime as the lerp factor moves the parameter a small share of the way
            // each frame, so it eases toward the direction rather than reaching it at a fixed
            // time.
            characterAnimator.SetFloat("RunAniX", Mathf.Lerp(curX, curDirection.x, Time.deltaTime));
            float curY = characterAnimator.GetFloat("RunAniY");
            characterAnimator.SetFloat("RunAniY", Mathf.Lerp(curY, curDirection.y, Time.deltaTime));

            // The destination is sent every frame, and a failed request ends the action as a
            // failure.
            if (!naviAgent.SetDestination(destPos))
            {   
                EndAction(false);
                return;
            }

            if (!naviAgent.pathPending && naviAgent.remainingDistance <= naviAgent.stoppingDistance)
            {
                // On arrival the offset is mirrored, and the new point is computed from the
                // agent's current bearing.
                angle = -angle;
                destPos = GetWanderPosition();
            }

            float currentDistance = Vector3.Distance(agent.CachedTransform.position, targetController.CachedTransform.position);

            // With stoppingDistance 0.5 and keepDistance 5, the action succeeds once the target is
            // more than 8.5 units away.
            if (currentDistance > naviAgent.stoppingDistance + keepDistance.value + 3.0f)
            {
                EndAction(true);
                return;
            }
            else if (elapsedTime >= holdTime)
            {
                EndAction();
            }
        }

        protected override void OnStop()
        {
            ResetAnimatorParameters();
            // StopNavi is skipped for an inactive GameObject, but the animator floats are reset in
            // every case.
            if (agent.gameObject.activeSelf)
            {
                StopNavi();
            }
        }

        protected override void OnPause()
        {
            OnStop();
        }
    }
}
