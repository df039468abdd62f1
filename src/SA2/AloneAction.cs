/*
 * DotAction subtype that adds no behaviour of its own; FloorAction derives from it.
 */
using UnityEngine;

namespace SA2
{
    public class AloneAction : DotAction
    {
        public override void Init(MoveController creator, MoveController target, SDataAction action_data)
        {
            base.Init(creator, target, action_data);
        }
    }
}
