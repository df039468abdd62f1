/*
 * Base for player-activated trigger volumes. Init must run first: it makes the collider a trigger,
 * moves the object to the trigger layer and caches GameMgr.Instance as gm, which subclasses use.
 * OnTriggerEnter broadcasts the InTrigger bindings on a Player-tagged entry, and subclasses
 * replace that action. With once set, done blocks later entries until Reset.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SA2
{
    [RequireComponent(typeof(Collider))]
    public class Trigger : MonoBehaviour
    {
        public ComponentBinding[] InTrigger;
        public bool once = true;
        protected bool done = false;
        protected GameMgr gm;

        public virtual void Init()
        {
            this.GetComponent<Collider>().isTrigger = true;

            this.gameObject.layer = LayerMask.NameToLayer("trigger");

            gm = GameMgr.Instance;
        }

        public virtual void Reset()
        {
            done = false;
        }

        protected virtual bool OnTriggerEnter(Collider collider)
        {
            if (done)
                return false;

            if (collider.CompareTag("Player"))
            {
                Util.BroadCastEvent(InTrigger);

                if (once)
                    done = true;

                return true;
            }

            return false;
        }

        /// <summary>
        /// End removes only this component, while Destroy removes the whole GameObject.
        /// </summary>
        public virtual void End()
        {
            Destroy(this);
        }

        public void Destroy()
        {
            Destroy(this.gameObject);
        }

        private void OnDrawGizmosSelected()
        {
            List<ComponentBinding> targets = new List<ComponentBinding>();

            if (InTrigger != null && InTrigger.Length > 0)
            {
                targets.AddRange(InTrigger);
            }

            foreach (ComponentBinding target in targets)
            {
                Gizmos.color = Color.red;
                // Draws a red line in the editor from this trigger to each bound component while
                // the object is selected.
                Gizmos.DrawLine(transform.position, target.component.transform.position);
            }
        }
    }
}
