/*
 * Plays an "Attack.<stateName>" animator state as a behaviour-tree action and ends once the clip
 * has played through a chosen fraction. OnExecute fails at once without a live target, cross-fades
 * into the state and can snap to face the target. OnUpdate turns toward the target each frame at a
 * curve-shaped rate and watches the animator to decide when to end. The played flag links the two:
 * it is set once the animator reports the state, so leaving the state afterwards also ends the
 * action.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace SA2
{
	[Name("Attack")]
    [Category("SA2/Movement")]
    public class Attack : SA_ActionTask
    {
        [RequiredField]
        public BBParameter<string> stateName;
        [SliderField(0.0f, 1.0f)]
        public float transitOffset;
        public bool lookAtOnExcute;

        float transitTime = 0.1f;
        public float lookAtSpeed = 2;
        [SliderField(1, 180)]
        public BBParameter<float> angleDifference = 5.0f;

        AnimatorStateInfo stateInfo;
        /// <summary>
        /// The fraction of playback time after which the action ends. For example, 0.8 on a
        /// 2-second clip at animator speed 1 ends the action after 1.6 seconds.
        /// </summary>
        [SliderField(0.0f, 1.0f)]
        public float transitOutTime = 1.0f;
        /// <summary>
        /// Evaluated at elapsed time divided by playback time, so the default curve gives no
        /// turning at the start and full lookAtSpeed once the clip has played through.
        /// </summary>
        public BBParameter<AnimationCurve> curve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
        bool played;
        MoveController targetController;
        string curStateName = string.Empty;

        protected override string info
        {
            get
            {
                return "Attack." + stateName.ToString();
            }
        }

        protected override void OnExecute()
        {
            ResetAnimatorParameters();

            targetController = agent.TargetController as MoveController;

            if (targetController == null || !targetController.IsAlive)
            {
                EndAction(false);
                return;
            }

            played = false;

            AnimatorStateInfo animatorStateInfo = characterAnimator.GetCurrentAnimatorStateInfo(layerIndex);
            curStateName = Util.AppendString("Attack.", stateName.value);
            // CrossFade takes a normalized duration, so transitTime 0.1 against a current state 2
            // seconds long gives 0.05.
            characterAnimator.CrossFade(curStateName, transitTime / animatorStateInfo.length, layerIndex, transitOffset);

            if ( lookAtOnExcute == true )
            {
                DoLook();
            }

            agent.Move(Vector3.zero);
        }

        void DoLook()
        {
            Vector3 targetPosition = targetController.CachedTransform.position;
            targetPosition.y = agent.CachedTransform.position.y;
            agent.CachedTransform.LookAt(targetPosition);
        }

        protected override void OnUpdate()
        {
            stateInfo = characterAnimator.GetCurrentAnimatorStateInfo(layerIndex);

            if (lookAtSpeed > 0)
            {
                Vector3 dir = Util.GetFlatDirection(agent.CachedTransform.position, targetController.CachedTransform.position);
                float speedControl = curve.value.Evaluate(elapsedTime / (stateInfo.length / agent.CharacterAnimation.animator.speed));
                Quaternion q = Quaternion.LookRotation(dir, Vector3.up);
                agent.CachedTransform.rotation = Quaternion.Slerp(agent.CachedTransform.rotation, q, Time.deltaTime * lookAtSpeed * speedControl);
            }

            if (stateInfo.IsName(curStateName))
            {
                played = true;
                if (elapsedTime >= ((stateInfo.length / agent.CharacterAnimation.animator.speed) * transitOutTime))
                {
                    EndAction();
                }
            }
            else if (played)
            {
                EndAction();
            }
        }
    }
}
