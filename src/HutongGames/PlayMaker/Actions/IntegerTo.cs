/*
 * Steps an integer variable toward a target in fixed integer increments, one per tenth of a second
 * of elapsed time, and sets it exactly to the target when the duration ends. OnEnter works out the
 * step size and flags whether the target is above the start value. OnUpdate first waits out the
 * optional delay, then adds at most one increment per frame, and finally finishes and sends the
 * finish event.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [Tooltip("Changes a Integer over time to a supplied destination.")]
    [ActionCategory("Custom")]
    public class IntegerTo : FsmStateAction
    {
        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmInt intVariable;
        
        public FsmInt integerTo;
        
        [Tooltip("The time in seconds the animation will take to complete.")]
        
        public FsmFloat time;
        [Tooltip("The time in seconds the animation will wait before beginning.")]
        
        public FsmFloat delay;
        
        public FsmEvent finishEvent;
        
        /// <summary>
        /// OnEnter sets this to true only when the target is greater than the start value; an equal
        /// or lower target gives false.
        /// </summary>
        public FsmBool changed;
        
        
        public bool realTime;
        
        private float startTime;
        
        private float timer;
        private bool bdelay;
        private int intGap;
        /// <summary>
        /// gapcount counts the increments applied so far; intGap is the size of each one.
        /// </summary>
        private int gapcount;
        public override void Reset()
        {
            this.intVariable = null;
            this.integerTo = null;
            this.time = 1f;
            this.delay = 0f;
            this.finishEvent = null;
            this.realTime = false;
            this.bdelay = false;
            this.changed = null;
        }
        
        public override void OnEnter()
        {
            this.startTime = FsmTime.RealtimeSinceStartup;
            this.timer = 0f;
            if (this.integerTo.Value <= this.intVariable.Value)
            {
                this.changed.Value = false;
            }
            else
            {
                this.changed.Value = true;
            }
            // There is one step per tenth of a second, with at least one: time 1.5 gives 15 steps,
            // and time 0.05 gives 1.
            int steps = Mathf.Max(1, (int)(this.time.Value * 1000f) / 100);
            // Integer division drops the remainder: going from 0 to 100 over 1.5 s gives intGap 6,
            // so stepping reaches at most 90 before the final snap to 100. A distance smaller than
            // the step count gives intGap 0.
            intGap = (this.integerTo.Value - this.intVariable.Value) / steps;

            gapcount = 0;
            if (this.delay.Value > 0)
            {
                this.bdelay = true;
            }
        }
        
        public override void OnUpdate()
        {
            if (this.realTime)
            {
                this.timer = FsmTime.RealtimeSinceStartup - this.startTime;
            }
            else
            {
                this.timer += Time.deltaTime;
            }
            if (this.bdelay)
            {
                if (this.timer >= this.delay.Value)
                {
                    this.bdelay = false;
                    // Resetting timer and startTime makes the duration count from the end of the
                    // delay in both time modes.
                    this.timer = 0f;
                    this.startTime = FsmTime.RealtimeSinceStartup;
                }
            }
            else
            {
                          
                int checkfgap = (int)(timer*1000f)/100;

                // Only one increment is applied per frame, so a long frame spanning several tenths
                // leaves gapcount behind, and it catches up over the next frames.
                if(gapcount < checkfgap)
                {
                    gapcount++;
                    this.intVariable.Value += intGap;
                }

                if (this.timer >= this.time.Value)
                {
                    // Snapping to the target makes up the remainder lost in intGap.
                    this.intVariable.Value = this.integerTo.Value;

                    base.Finish();
                    if (this.finishEvent != null)
                    {
                        base.Fsm.Event(this.finishEvent);
                    }
                }
            }
        }
    }
}
