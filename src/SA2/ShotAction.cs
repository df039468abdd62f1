/*
 * Straight projectile tweened by iTween. Init lifts the object above the ground and picks a
 * destination, either the target's centre or a point Distance ahead along its heading. It then
 * starts a linear MoveTo that calls OnArrive on completion.
 */
using UnityEngine;
using System.Collections;

namespace SA2
{
    // 캐스팅이후 목표 위치를 향해서 날아가는 화관 액션.
    public class ShotAction : MoveAction
    {
        public override void Init(MoveController creator, MoveController target, SDataAction action_data)
        {
            base.Init(creator, target, action_data);
            Vector3 destination = Vector3.zero;

            Vector3 pos = this.cachedTransform.position;
            Bounds ground = GetComponent<Collider>().bounds;
            // Half the collider height plus 0.1, so a height of 1 gives 0.6. The downward ray of
            // that length lifts the centre to 0.6 above any ground it hits.
            float bottom = (ground.size.y + 0.2f) * 0.5f;
            int groundLayer = 1 << LayerMask.NameToLayer("ground");
            RaycastHit groundHit;
            if (Physics.Raycast(pos, -Vector2.up, out groundHit, bottom, groundLayer) == true)
            {
                Vector3 col = groundHit.point;
                pos.y = col.y + bottom;
            }
            this.cachedTransform.position = pos;

            if (action_data.Aim == true && target != null)
            {
                destination = target.GetCenter();
            }
            else
            {
                // Without aiming, the heading keeps the object's horizontal forward and only
                // borrows the vertical part of the target direction. Example: forward (0,0,1) and
                // direction (0.6,-0.8,0) give about (0,-0.625,0.781).
                Vector3 front = this.cachedTransform.forward;
                if (target != null)
                {
                    front = target.GetCenter() - this.cachedTransform.position;
                    front.Normalize();
                    front.x = this.cachedTransform.forward.x;
                    front.z = this.cachedTransform.forward.z;
                    front.Normalize();
                }
                destination = this.cachedTransform.position + (front * action_data.Distance);
                this.cachedTransform.forward = front;
            }

            Hashtable ht = new Hashtable();
            ht.Add("position", destination);
            ht.Add("speed", (float)(action_data.Speed));
            ht.Add("easetype", iTween.EaseType.linear);
            ht.Add("oncomplete", "OnArrive");
            iTween.MoveTo(gameObject, ht);

            if (GetComponent<Rigidbody>() != null)
            {
                // A kinematic body keeps physics from moving the object while the tween drives it.
                GetComponent<Rigidbody>().isKinematic = true;
            }
        }
    }
}
