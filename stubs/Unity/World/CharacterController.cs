// Stand-in for Unity's CharacterController: an upright capsule that Move slides without collisions.
namespace UnityEngine
{
    public enum CollisionFlags
    {
        None = 0
    }

    public class CharacterController : Collider
    {
        public float height { get; set; } = 2f;

        public float radius { get; set; } = 0.5f;

        public float skinWidth { get; set; } = 0.08f;

        public float stepOffset { get; set; } = 0.3f;

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                float width = radius * 2f;
                float tall = height > width ? height : width;
                return new Bounds(transform.position, new Vector3(width * scale.x, tall * scale.y, width * scale.z));
            }
        }

        // There is no contact solver here: the motion is applied as given and nothing is touched.
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position = transform.position + motion;
            return CollisionFlags.None;
        }
    }
}
