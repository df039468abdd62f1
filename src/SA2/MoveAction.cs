/*
 * Base for moving projectiles. A hit on the ground or wall layers ends the flight. Other colliders
 * pass through the usual victim filters, and unless Through is set, the first recorded victim also
 * ends the flight. OnArrive stops tweening and schedules Destroy one fixed step later.
 */
using UnityEngine;

namespace SA2
{
    public class MoveAction : OneAction
    {
        bool through = false;

        public override void Init(MoveController creator, MoveController target, SDataAction action_data)
        {
            base.Init(creator, target, action_data);
            if(action_data.Through > 0)
                this.through = true;
        }

        protected override void OnHit(Collider other)
        {
            // Terrain is checked before the victims test, so even remote copies with no hit window
            // stop on it.
            if (other.gameObject.layer == LayerMask.NameToLayer("ground") ||
                other.gameObject.layer == LayerMask.NameToLayer("wall"))
            {
                this.OnArrive();
                return;
            }

            if (this.victims == null)
            {
                return;
            }

            if (this.victims.Contains(other.gameObject) == true)
            {
                return;
            }

            int layer = 1 << other.gameObject.layer;
            if ((this.target_Layers & layer) == 0)
            {
                return;
            }

            switch(this.actionData.Target)
            {
                case Target.ToMe:
                    if (this.creator.gameObject != other.gameObject)
                        return;
                    break;
                case Target.ToEnemy:
                    if (this.creator.gameObject == other.gameObject)
                        return;
                    break;
            }

             MoveController target = other.GetComponent<MoveController>();
            // 중복, 피격면역 방지.
            if (target != null && target.IsAlive && target.HP.IsInvincible)
            {
                return;
            }
                        
            this.victims.Add(other.gameObject);
            // A Through value above 0 lets the projectile fly on after a hit.
            if(this.through == false)
                this.OnArrive();
            this.ApplyAffect(target);
        }

        protected virtual void OnArrive()
        {
            // iTween seems to send message twice sometimes
            if (IsInvoking("Destroy") == true)
            {
                return;
            }

            iTween.Stop(gameObject);
            // Terrain, a victim, a finished tween, and the distance or timer limits of subclasses
            // can all call OnArrive. The delay plus the IsInvoking check leaves exactly one
            // pending Destroy.
            Invoke("Destroy", Time.fixedDeltaTime);
        }
    }
}
