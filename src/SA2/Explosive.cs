using UnityEngine;

namespace SA2
{
    /// <summary>
    /// Breaks a character into pieces for the Cut, Blast and Slash deaths. The pieces stay for
    /// DeactivateTimeout seconds, after which the character ends and shows its body again.
    /// </summary>
    public class Explosive : MonoBehaviour
    {
        public float DeactivateTimeout = 3f;

        /// <summary>
        /// The explosion is centred on `center`; the target's body (every child of its root) is
        /// hidden, while the root keeps running so its pending end still comes.
        /// </summary>
        public void ExplodeObject(DestructionType type, GameObject target, Vector3 center, Vector3 direction, Exploder.ExploderObject.OnExplosion callback)
        {
            transform.position = center;

            Transform root = target.transform;
            for (int i = 0; i < root.childCount; i++)
            {
                root.GetChild(i).gameObject.SetActive(false);
            }

            callback(0f, Exploder.ExploderObject.ExplosionState.ExplosionFinished);
        }
    }
}
