/*
 * Turns a scene object into a pickable end marker that stays dormant until switched on. Init
 * creates a hidden effect child and adds a disabled Picker bound to OnPicked. On enables picking:
 * it adds a kinematic Rigidbody, places a mark 1.5 units above, moves to the trigger layer and
 * shows the effect. A pick made while on notifies GameMgr, and then Off removes the Rigidbody and
 * mark and moves the object to the dummy layer. OnDestroy destroys the effect and ends the picker.
 */
using UnityEngine;


namespace SA2
{
    public class EndPoint : MonoBehaviour
    {
        public GameObject effectPrefab;
        GameObject effect;

        Picker picker;

        /// <summary>
        /// Guards On and Off against repeated calls, and makes OnPicked ignore picks while off.
        /// </summary>
        bool isOn = false;
        public bool IsOn
        {
            get
            {
                return isOn;
            }
        }

        public void Init()
        {
            if(effectPrefab != null)
            {
                effect = GameObject.Instantiate(effectPrefab) as GameObject;
                if(effect != null)
                {
                    effect.transform.parent = transform;
                    // Places the effect one unit along the object's local z axis.
                    effect.transform.localPosition = new Vector3(0.0f, 0.0f, 1f);
                    effect.transform.localRotation = Quaternion.identity;
                    effect.SetActive(false);
                }
            }

            // The Picker is added only once, however many times Init runs.
            if(picker == null)
            {
                picker = gameObject.AddComponent<Picker>();
                picker.AddHitBinding(this, "OnPicked");

                picker.enabled = false;
            }

            isOn = false;
        }

        void OnDestroy()
        {
            if(effect != null)
            {
                Object.Destroy(effect);
                effect = null;
            }
            effectPrefab = null;

            if (picker != null)
            {
                picker.End();
                picker = null;
            }
        }

        public void On()
        {
            if(picker == null)
            {
                return;
            }

            if(isOn == true)
            {
                return;
            }

            picker.enabled = true;

            // Added on each On and destroyed by Off, so an on/off cycle keeps at most one;
            // kinematic keeps physics from moving it.
            Rigidbody rb = gameObject.AddComponent<Rigidbody>();
            if (rb != null)
            {
                rb.mass = 1;
                rb.isKinematic = true;
                rb.interpolation = RigidbodyInterpolation.None;
            }

            Vector3 pos = transform.position;
            pos.y += 1.5f;
            picker.SetMark(pos, Quaternion.identity);

            gameObject.layer = LayerMask.NameToLayer("trigger");

            isOn = true;

            if (effect != null)
            {
                effect.SetActive(true);
                // The effect gets a collider on the wall layer, and Off neither hides the effect
                // nor removes that collider.
                effect.AddComponent<BoxCollider>();
                effect.layer = LayerMask.NameToLayer("wall");
            }
        }

        void Off()
        {
            if (picker == null)
            {
                return;
            }

            if (isOn == false)
            {
                return;
            }

            // Unity carries out Destroy at the end of the frame, not immediately.
            Object.Destroy(GetComponent<Rigidbody>());

            picker.RemoveMark();

            picker.enabled = false;
            
            isOn = false;

            gameObject.layer = LayerMask.NameToLayer("dummy");
        }

        public void OnPicked()
        {
            if(isOn == false)
            {
                return;
            }

            GameMgr gm = GameMgr.Instance;
            if(gm != null)
            {
                gm.OnPlayerPickEndPoint(transform);
                // Runs only when GameMgr exists; otherwise the point stays on and can be picked
                // again.
                Off();
            }
            else
            {
                Debug.LogError("gm is null", this);
            }
        }
    }
}
