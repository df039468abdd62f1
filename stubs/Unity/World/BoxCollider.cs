// Stand-in for Unity's BoxCollider: a unit box scaled and turned with its transform.
using System;

namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        /// <summary>
        /// This ignores a center and size, unlike Unity, so it is always a unit box at the pivot.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 half = t.lossyScale * 0.5f;
                Vector3 r = t.right * half.x;
                Vector3 u = t.up * half.y;
                Vector3 f = t.forward * half.z;
                Vector3 extents = new Vector3(
                    Math.Abs(r.x) + Math.Abs(u.x) + Math.Abs(f.x),
                    Math.Abs(r.y) + Math.Abs(u.y) + Math.Abs(f.y),
                    Math.Abs(r.z) + Math.Abs(u.z) + Math.Abs(f.z));
                return new Bounds(t.position, extents * 2f);
            }
        }
    }
}
