/*
 * StickyAction subtype with no behaviour of its own.
 */
using UnityEngine;

namespace SA2
{
    public class EncloseAction : StickyAction
    {
        public override void Init(MoveController creator, MoveController target, SDataAction action_data)
        {
            base.Init(creator, target, action_data);
        }
    }
}
