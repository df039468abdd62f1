/*
 * Moves a monster toward its target, or just turns or waits when it is already close, as one
 * behaviour-tree action. OnExecute picks one of three processes from distance and facing.
 * SetCurProcess records the animator's current RunSpeed, Speed and TurnAni as start values, along
 * with the goal values for that process. OnUpdate blends the parameters from start to goal over
 * transitTime and then runs the chosen process. Chase drives the NavMeshAgent toward the target
 * and succeeds on arrival. Idle and Turn end as soon as the target leaves range or, once facing is
 * within angleDifference, after the blend time.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace SA2
{
    [Name("Chase")]
    [Category("SA2/Movement")]
    public class Chase : SA_ActionTask
    {
        /// <summary>
        /// The three working modes. None is only the default before OnExecute picks one.
        /// </summary>
        enum ChaseProcess
        {
            None,
            Idle,
            Turn,
            Chase,
        }

        float transitTime = 0.2f;
        public BBParameter<float> speed = 4;
        public BBParameter<float> keepDistance = 3;
        public BBParameter<float> turnSpeed = 2;
        [SliderField(1, 180)]
        public BBParameter<float> angleDifference = 5.0f;
        string stateName = "Neutral";

        MoveController targetController;

        float curRunSpeed;
        float curSpeed;
        float curTurnAni;
        float dstRunSpeed;
        float dstSpeed;
        float dstTurnAni;

        /// <summary>
        /// The last destination sent to the NavMeshAgent, or null if none has been sent.
        /// SetDestination is only called again when the target position differs from it.
        /// </summary>
        Vector3? lastRequest = null;
        ChaseProcess curProcess;

        protected override string info
        {
            get
            {
                return "Chase";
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
            // The 0.2-second blend is converted to a fraction of the current state's length, which
            // is the form CrossFade expects.
            characterAnimator.CrossFade(stateName, transitTime / animatorStateInfo.length, layerIndex);

            naviAgent.speed = speed.value;

            float currentDistance = Vector3.Distance(agent.CachedTransform.position, targetController.CachedTransform.position);
            // With stoppingDistance 0.5 and keepDistance 3 the threshold is 3.51. The extra 0.01
            // keeps a target sitting exactly at the Chase arrival distance counted as in range.
            if (currentDistance < naviAgent.stoppingDistance + keepDistance.value + 0.01f )
            {
                // If the agent already faces the target within angleDifference, no turn is needed
                // and the action only waits.
                if (Vector3.Angle(targetController.CachedTransform.position - agent.CachedTransform.position, agent.CachedTransform.forward) <= angleDifference.value)
                {
                    SetCurProcess(ChaseProcess.Idle);
                }
                else
                {
                    SetCurProcess(ChaseProcess.Turn);
                }
            }
            else
            {
                SetCurProcess(ChaseProcess.Chase);
            }

            agent.Move(Vector3.zero);
        }

        /// <summary>
        /// Snapshots the current animator floats as blend start values, so switching process does
        /// not make the parameters jump. The goals set below are what OnUpdate lerps toward.
        /// </summary>
        void SetCurProcess(ChaseProcess process)
        {
            curProcess = process;
            curTurnAni = characterAnimator.GetFloat("TurnAni");
            curRunSpeed = characterAnimator.GetFloat("RunSpeed");
            curSpeed = characterAnimator.GetFloat("Speed");

            switch (process)
            {
                case ChaseProcess.Idle:
                    {
                        dstRunSpeed = 0;
                        dstSpeed = 0;
                        dstTurnAni = 0;
                    }
                    break;
                case ChaseProcess.Turn:
                    {
                        dstRunSpeed = 0;
                        dstSpeed = 1.0f;
                        dstTurnAni = 0;
                    }
                    break;
                case ChaseProcess.Chase:
                    {
                        dstSpeed = 2.0f;
                        dstTurnAni = 0;

                        // RunSpeed 1 is chosen only when the configured speed equals the agent's
                        // run speed exactly. Any other value, such as 3 against a run speed of 6,
                        // plays with RunSpeed 0.
                        if ( speed.value == agent.runSpeed )
                        {
                            dstRunSpeed = 1.0f;
                        }
                        else
                        {
                            dstRunSpeed = 0;
                        }
                    }
                    break;
            }
        }

        protected override void OnUpdate()
        {   
            // The lerp factor is elapsedTime / 0.2, and Mathf.Lerp clamps it, so after 0.2 seconds
            // the parameters sit on their goals. Because elapsedTime counts from OnExecute, a goal
            // changed later (TurnAni in Turn) is applied at once.
            characterAnimator.SetFloat("RunSpeed", Mathf.Lerp(curRunSpeed, dstRunSpeed, elapsedTime / transitTime));
            characterAnimator.SetFloat("Speed", Mathf.Lerp(curSpeed, dstSpeed, elapsedTime / transitTime));
            characterAnimator.SetFloat("TurnAni", Mathf.Lerp(curTurnAni, dstTurnAni, elapsedTime / transitTime));

            switch (curProcess)
            {
                case ChaseProcess.Idle:
                    {
                        float currentDistance = Vector3.Distance(agent.CachedTransform.position, targetController.CachedTransform.position);
                        // Idle ends at once if the target moves out of range or out of the facing
                        // cone. With the target still in range and in front, it ends only after
                        // the blend time.
                        if (currentDistance < naviAgent.stoppingDistance + keepDistance.value + 0.01f)
                        {
                            Vector3 dir = Util.GetFlatDirection(agent.CachedTransform.position, targetController.CachedTransform.position);
                            Vector3 forward = agent.CachedTransform.forward;
                            if (Vector3.Angle(dir, forward) <= angleDifference.value)
                            {
                                if (elapsedTime >= transitTime)
                                {
                                    EndAction();
                                }
                            }
                            else
                            {
                                EndAction();
                            }
                        }
                        else
                        {
                            EndAction();
                        }
                    }
                    break;
                case ChaseProcess.Turn:
                    {
                        float currentDistance = Vector3.Distance(agent.CachedTransform.position, targetController.CachedTransform.position);
                        // Turn ends once the target leaves range. While the target is in range,
                        // the process keeps rotating until the facing is within angleDifference
                        // and the blend time has passed.
                        if (currentDistance < naviAgent.stoppingDistance + keepDistance.value + 0.01f)
                        {
                            Vector3 dir = Util.GetFlatDirection(agent.CachedTransform.position, targetController.CachedTransform.position);
                            Vector3 forward = agent.CachedTransform.forward;
                            if (Vector3.Angle(dir, forward) <= angleDifference.value)
                            {
                                if (elapsedTime >= transitTime)
                                {
                                    EndAction();
                                }
                            }
                            else
                            {
                                // The dot of the flat direction with the flat right axis picks the
                                // turn animation. Above 0.5 gives TurnAni 1, below -0.5 gives -1,
                                // and anything in between gives 0.
                                Vector3 right = Util.GetFlatVector3(agent.CachedTransform.right);
                                float forDot = Vector3.Dot(dir, right);
                                if (forDot > 0.5)
                                {
                                    dstTurnAni = 1;
                                }
                                else if (forDot < -0.5)
                                {
                                    dstTurnAni = -1;
                                }
                                else
                                {
                                    dstTurnAni = 0;
                                }

                                Quaternion q = Quaternion.LookRotation(dir, Vector3.up);
                                // The rotation rate is Time.deltaTime times speed, the movement
                                // speed parameter.
                                agent.CachedTransform.rotation = Quaternion.Slerp(agent.CachedTransform.rotation, q, Time.deltaTime * speed.value);
                            }
                        }
                        else
                        {
                            EndAction();
                        }
                    }
                    break;
                case ChaseProcess.Chase:
                    {
                        Vector3 dst = targetController.CachedTransform.position;

                        // The nullable comparison uses Vector3 equality, which tolerates tiny
                        // differences, so very small shifts in the target's position do not
                        // trigger a new path request.
                        if (lastRequest == null || lastRequest != dst)
                        {
                            if (!naviAgent.SetDestination(dst))
                            {
                                // A failed request ends the action as a failure before lastRequest
                                // is updated.
                                EndAction(false);
                                return;
                            }

                            lastRequest = dst;
                        }

                        // pathPending is checked first because remainingDistance is not meaningful
                        // until the path has been computed.
                        if (!naviAgent.pathPending && naviAgent.remainingDistance <= naviAgent.stoppingDistance + keepDistance.value)
                        {
                            EndAction(true);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Only Chase has navigation to undo. Idle and Turn never set a path, so they leave the
        /// agent alone.
        /// </summary>
        protected override void OnStop()
        {
            switch (curProcess)
            {
                case ChaseProcess.Turn:
                    break;
                case ChaseProcess.Chase:
                    {
                        // StopNavi is skipped when no request was made or the GameObject is
                        // inactive. lastRequest is cleared either way, so the next Chase always
                        // sends a fresh destination.
                        if (lastRequest != null && agent.gameObject.activeSelf)
                        {
                            StopNavi();
                        }
                        lastRequest = null;
                    }
                    break;
            }
        }

        /// <summary>
        /// Pausing is handled like stopping, so a Chase that runs again after a pause sends a new
        /// destination.
        /// </summary>
        protected override void OnPause()
        {
            OnStop();
        }
    }
}
