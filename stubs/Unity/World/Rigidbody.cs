// Stand-in for Unity's Rigidbody: keeps the body settings the game writes and moves a body that is not kinematic by its velocity, under gravity when useGravity.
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

        // The physics step: each body that is not kinematic falls and moves for the fixed step's time.
        internal static void Step(float deltaTime)
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (!body.isKinematic)
                {
                    if (body.useGravity)
                    {
                        body.velocity += new Vector3(0f, -9.81f, 0f) * deltaTime;
                    }
                    body.transform.position += body.velocity * deltaTime;
                }
            }
        }
    }
}
