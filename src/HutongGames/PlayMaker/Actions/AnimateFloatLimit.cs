/*
 * Drives a float variable along an animation curve over time and clamps each sampled value between
 * two limit variables. OnEnter takes the curve's last key time as the end time, records whether
 * the post-wrap mode loops, and writes the clamped value at time 0. OnUpdate advances elapsed
 * time, either from real time since startup or by summing scaled frame deltas, then samples and
 * clamps again. Once elapsed time reaches the end time, a non-looping run finishes, and the finish
 * event is sent if one is set.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Animation)]
    [Tooltip("Animates the value of a Float Variable using an Animation Curve.")]
    public class AnimateFloatLimit : FsmStateAction
    {
        [RequiredField]
        [Tooltip("The animation curve to use.")]
        public FsmAnimationCurve animCurve;

        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("The float variable to set.")]
        public FsmFloat floatVariable;

        public FsmFloat floatLimitMax;

        public FsmFloat floatLimitMin;

        [Tooltip("Optionally send an Event when the animation finishes.")]
        public FsmEvent finishEvent;

        [Tooltip("Ignore TimeScale. Useful if the game is paused.")]
        public bool realTime;

        /// <summary>
        /// startTime is the real-time stamp taken in OnEnter and is used only when realTime is set;
        /// currentTime is seconds into the curve.
        /// </summary>
        private float startTime;
        private float currentTime;
        private float endTime;
        private bool looping;

        public override void Reset()
        {
            animCurve = null;
            floatVariable = null;
            floatLimitMax = null;
            floatLimitMin = null;
            finishEvent = null;
            realTime = false;
        }

        public override void OnEnter()
        {
            startTime = FsmTime.RealtimeSinceStartup;
            currentTime = 0f;

            // get end time
            if(animCurve != null && animCurve.curve != null && animCurve.curve.keys.Length > 0)
            {
                // Keys are ordered by time, so the last key's time is the curve's length; for
                // example, keys at 0 and 2.5 give endTime 2.5.
                endTime = animCurve.curve.keys[animCurve.curve.length-1].time;
                looping = ActionHelpers.IsLoopingWrapMode(animCurve.curve.postWrapMode);                
            }
            else 
            {
                // With no curve or no keys, the action ends at once and the variable keeps its
                // value.
                Finish();
                return;
            }

            // evaluate at time 0
            floatVariable.Value = animCurve.curve.Evaluate(0f);

            CheckLimit();
        }

        /// <summary>
        /// Max is applied before min, so if the limits cross (max 1, min 3) the result is the min,
        /// 3.
        /// </summary>
        private void CheckLimit()
        {
            if ( floatVariable.Value > floatLimitMax.Value ) {
                floatVariable.Value = floatLimitMax.Value;
            }

            if ( floatVariable.Value < floatLimitMin.Value ) {
                floatVariable.Value = floatLimitMin.Value;
            }
        }

        public override void OnUpdate()
        {
            if (realTime)
            {
                currentTime = FsmTime.RealtimeSinceStartup - startTime;
            }
            else
            {
                currentTime += Time.deltaTime;
            }

            if(animCurve != null && animCurve.curve != null && floatVariable != null)
            {
                // evaluate the curve at current time
                floatVariable.Value = animCurve.curve.Evaluate(currentTime);
                CheckLimit();
            }


            // A looping curve keeps the action running past endTime, so this branch runs on every
            // later update and the finish event is sent each time.
            if (currentTime >= endTime)
            {
                if (!looping)
                {
                    Finish();
                }

                if (finishEvent != null)
                {
                    Fsm.Event(finishEvent);
                }
            }
        }
    }
}
