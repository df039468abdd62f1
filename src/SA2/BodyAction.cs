/*
 * One-shot action that registers itself with its creator under the action's name while alive. It
 * unregisters in Destroy before the base teardown runs.
 */
using UnityEngine;
using System;

namespace SA2
{
    // 보디 블로의 Action Ctrl.
    public class BodyAction : OneAction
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
