/*
 * Action that, like DirectAction, skips the base Init and acts at once. When the target is in
 * part-attack state, it reports a part hit with the creator's PartAttackTo. Otherwise, when the
 * target is in back-attack state, it reports a back hit. It then destroys itself.
 */
using UnityEngine;

namespace SA2
{
    // 몬스터의 약점을 타격하는 액션.
    public class HitAction : OneAction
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
            if (this.target != null)
            {
                if (this.target.IsPartAttacking == true)
                {
                    this.target.OnPart_Hit(this.creator.PartAttackTo);
                }
                else if (this.target.IsBackAttacking == true)
                {
                    this.target.OnBack_Hit();
                }
            }
            this.Destroy();
        }
    }
}
