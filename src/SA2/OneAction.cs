/*
 * Action that opens its hit window right after Init and keeps it open until Destroy, so each
 * target is hit at most once.
 */
using UnityEngine;

namespace SA2
{
    // one 대상에게 1회성 affect을 부여한다.
    public class OneAction : ActionBase
    {
        public override void Init(MoveController creator, MoveController target, SDataAction action_data)
        {
            base.Init(creator, target, action_data);

            StartAct();
        }
    }
}
