// Stand-in for Unity's Physics: overlap and ray tests over the bounds of the enabled colliders in the scene, and trigger messages for the triggers that overlap them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only the hit point is kept. Unity's hit also carries the collider, normal and distance.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
    }

    public static class Physics
    {
        /// <summary>
        /// Colliders are tested by their axis-aligned bounds, so a turned box or a capsule reaches
        /// further than in Unity, which tests the exact shape.
        /// </summary>
        static List<Collider> Colliders(int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0)
                {
                    found.Add(c);
                }
            }
            return found;
        }

        static bool Touches(Bounds b, Vector3 position, float radius)
        {
            Vector3 lo = b.center - b.extents;
            Vector3 hi = b.center + b.extents;
            float dx = position.x - Math.Clamp(position.x, lo.x, hi.x);
            float dy = position.y - Math.Clamp(position.y, lo.y, hi.y);
            float dz = position.z - Math.Clamp(position.z, lo.z, hi.z);
            return dx * dx + dy * dy + dz * dz <= radius * radius;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> hits = new List<Collider>();
            foreach (Collider c in Colliders(layerMask))
            {
                if (Touches(c.bounds, position, radius))
                {
                    hits.Add(c);
                }
            }
            return hits.ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask)
        {
            foreach (Collider c in Colliders(layerMask))
            {
                if (Touches(c.bounds, position, radius))
                {
                    return true;
                }
            }
            return false;
        }

        // The nearest box the ray enters within maxDistance; a ray that starts inside a box does not hit it.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float nearest = float.PositiveInfinity;
            foreach (Collider c in Colliders(layerMask))
            {
                float enter;
                if (Enter(c.bounds, origin, dir, out enter) && enter <= maxDistance && enter < nearest)
                {
                    nearest = enter;
                }
            }
            if (float.IsPositiveInfinity(nearest))
            {
                return false;
            }
            hitInfo.point = origin + dir * nearest;
            return true;
        }

        static bool Enter(Bounds b, Vector3 origin, Vector3 dir, out float enter)
        {
            Vector3 min = b.center - b.extents;
            Vector3 max = b.center + b.extents;
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            enter = 0f;
            if (!Slab(origin.x, dir.x, min.x, max.x, ref near, ref far)
                || !Slab(origin.y, dir.y, min.y, max.y, ref near, ref far)
                || !Slab(origin.z, dir.z, min.z, max.z, ref near, ref far))
            {
                return false;
            }
            if (near < 0f || near > far)
            {
                return false;
            }
            enter = near;
            return true;
        }

        static bool Slab(float start, float step, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(step) < 1e-8f)
            {
                return start >= min && start <= max;
            }
            float a = (min - start) / step;
            float b = (max - start) / step;
            near = Math.Max(near, Math.Min(a, b));
            far = Math.Min(far, Math.Max(a, b));
            return true;
        }

        /// <summary>
        /// Unlike Unity, a trigger pair here needs no Rigidbody on either object to send its
        /// messages, and overlap is judged on axis-aligned bounds.
        /// </summary>
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        // The step after FixedUpdate: the bodies move, then an enabled trigger overlapping another enabled collider sends OnTriggerEnter
        // (then OnTriggerStay while they overlap, OnTriggerExit once apart) to the scripts of both objects.
        internal static void Step()
        {
            Rigidbody.Step(Time.fixedDeltaTime);
            Collider[] all = Array.FindAll(Object.FindObjectsOfType<Collider>(), c => c.enabled);
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in all)
            {
                foreach (Collider b in all)
                {
                    if (a.isTrigger && a.gameObject != b.gameObject && !(b.isTrigger && now.Contains((b, a))) && Overlap(a.bounds, b.bounds))
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach (var pair in now)
            {
                string message = touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
                Send(pair.Item1, pair.Item2, message);
            }
            foreach (var pair in touching)
            {
                if (!now.Contains(pair) && pair.Item1 && pair.Item2)
                {
                    Send(pair.Item1, pair.Item2, "OnTriggerExit");
                }
            }
            touching = now;
        }

        static void Send(Collider a, Collider b, string message)
        {
            if (a && b)
            {
                a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
            }
            if (a && b)
            {
                b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
            }
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 d = a.center - b.center;
            Vector3 e = a.extents + b.extents;
            return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y && Math.Abs(d.z) <= e.z;
        }

        // No contacts are solved here, so there is no pair to leave out.
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
        {
        }
    }
}
