/*
 * Succeeds when the target's flat bearing lies strictly between minAngle and maxAngle, measured
 * clockwise from the agent's forward over 0 to 360 degrees. It fails when there is no target.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace SA2
{
    [Name("CheckTargetWithinAngle")]
    [Category("SA2/GameObject")]
    public class CheckTargetWithinAngle : SA_ConditionTask
    {
        [SliderField(0, 360)]
        public float minAngle;
        [SliderField(0, 360)]
        public float maxAngle;

        protected override string info
        {
            get
            {
                return "CheckTargetWithinAngle";
            }
        }

        protected override bool OnCheck()
        {
            MoveController targetController = agent.TargetController as MoveController;
            if ( targetController == null )
            {
                return false;
            }

            Vector3 forward = Util.GetFlatVector3(agent.CachedTransform.forward);
            Vector3 dstDir = Util.GetFlatDirection(agent.CachedTransform.position, targetController.CachedTransform.position);
            float curAngle = Vector3.Angle(forward, dstDir);

            // Vector3.Angle is unsigned, so a target on the left is mapped to 360 minus the angle.
            // A target 90 degrees to the left reads 270, and one 90 degrees to the right reads 90.
            float rightDot = Vector3.Dot(dstDir, agent.CachedTransform.right);
            if ( rightDot < 0 )
            {
                curAngle = 360.0f - curAngle;
            }

            // Both bounds are exclusive, so a target dead ahead (0) never passes, even with
            // minAngle 0.
            if ( minAngle < curAngle && curAngle < maxAngle )
            {
                return true;
            }

            return false;
        }
    }
}
