// Stand-in for Unity's Rigidbody: keeps the body settings the game writes.
namespace UnityEngine
{
    public enum RigidbodyInterpolation
    {
        None = 0
    }

    public class Rigidbody : Component
    {
        public RigidbodyInterpolation interpolation { get; set; }

        public bool isKinematic { get; set; }

        public float mass { get; set; } = 1f;

        public bool useGravity { get; set; } = true;

        public Vector3 velocity { get; set; }
    }
}
