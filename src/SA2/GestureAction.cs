/*
 * Sticky repeating action that is registered with its creator under its action name for its
 * lifetime. It is removed in Destroy before the base teardown.
 */
using UnityEngine;

namespace SA2
{
    // 수소화염과 같이 손동작을 통해 유지된 상태로 공격하는 액션.
    public class GestureAction : StickyAction
    {
        public override void Init(MoveController creator, MoveController target, SDataAction action_data)
        {
            base.Init(creator, target, action_data);
            creator.AddManagedAction(this.actionData.Name, this);
        }

        public override void Destroy()
        {
            creator.RemoveManagedAction(this.actionData.Name);
            base.Destroy();
        }
    }
}
