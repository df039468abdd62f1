using UnityEngine;

namespace SA2
{
    /// <summary>
    /// Dot action that stays attached to its parent, except for instant actions.
    /// </summary>
    public class StickyAction : DotAction
    {
        public override void Init(MoveController creator, MoveController target, SDataAction action_data)
        {
            base.Init(creator, target, action_data);

            // A hold time per pulse of 0 means an instant action, which is detached so it stays
            // where it was spawned.
            if (this.hold_TimePerDot == 0)
            {
                //  지속 공격(e.g. 불바람)은 계속 (몬스터를)따라다니지만, 순간 공격(e.g. 벽돌)은 분리한다.
                this.cachedTransform.parent = null;
            }
        }
    }
}
