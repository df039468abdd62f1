/*
 * Repeating action that opens a new hit window per tick. Init splits HoldTime into NumDot
 * intervals and starts. Act then rearms itself with Invoke, closes each window after one maximum
 * frame time, and destroys the action once the ticks run out.
 */
using UnityEngine;

namespace SA2
{
    public class DotAction : ActionBase
    {
        protected int dotCount;
        protected float hold_TimePerDot;
        protected float oneActionHoldTime;

        public override void Init(MoveController creator, MoveController target, SDataAction action_data)
        {
            base.Init(creator, target, action_data);
            //  최대 프레임의 delta time보다 조금 크게하지 않으면, 이펙트를 Destroy하지 못한다.
            oneActionHoldTime = Time.maximumDeltaTime;
            if (action_data.HoldTime > 0)
            {
                dotCount = action_data.NumDot;
                hold_TimePerDot = action_data.HoldTime / dotCount;
            }
            else
            {
                dotCount = 1;
                hold_TimePerDot = 0f;
            }

            base.StartAct();
        }

        protected override void Act()
        {
            base.Act();

            --dotCount;
            // Example: NumDot 3 and HoldTime 1.5 open windows at 0, 0.5 and 1.0 s, and Destroy
            // runs at 1.5 s. With no hold time, one window stays open for one maximum frame time.
            if (dotCount < 0)
            {
                base.Destroy();
            }
            else
            {
                // 동작 시간이 있으면 그 시간동안에 제한된 횟수만큼 동작시킨다.
                if (hold_TimePerDot > 0)
                {
                    base.Invoke("StopAct", oneActionHoldTime);
                    base.Invoke("Act", hold_TimePerDot);
                }
                else
                {
                    base.Invoke("Act", oneActionHoldTime);
                }
            }
        }
    }
}
