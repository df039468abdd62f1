/*
 * Action that skips the base Init, so it gets no hit layers, no projectile and no trigger hits.
 * StartAct spawns the effect, and Act immediately gives the affect to the stored target if that
 * target is alive and has HP, then destroys the action. The affect is applied without the
 * AffectName check that ApplyAffect performs.
 */
using UnityEngine;

namespace SA2
{
    // 타격 대상에게 적용되는 affect가 있으면 바로 적용시키고 없어지는 액션.
    public class DirectAction : OneAction
    {
        private MoveController target;

        public override void Init(MoveController creator, MoveController target, SDataAction action_data)
        {
            this.creator = creator;
            this.target = target;
            this.actionData = action_data;
            this.cachedTransform = transform;
            base.StartAct();
        }

        protected override void Act()
        {
            if (this.target != null && this.target.HP != null && this.target.IsAlive)
            {
                Affect affect = this.CreateAffect(this.actionData, this.target);
                if (affect != null)
                {
                    this.target.AddAffect(affect);
                }
                else
                {
                    Debug.LogError("fail to create affect " + this.actionData.Name, this);
                }
            }

            this.Destroy();
        }
    }
}
