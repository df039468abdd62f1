// Stand-in for Unity's CharacterController: an upright capsule that Move slides without collisions, onto the ground below.
namespace UnityEngine
{
    public enum CollisionFlags
    {
        None = 0
    }

    public class CharacterController : Collider
    {
        // The capsule's middle in the object's space, as the prefab sets it (by default the pivot).
        public Vector3 center { get; set; }

        public float height { get; } = 2f;

        public float radius { get; } = 0.5f;

        public float skinWidth { get; set; } = 0.08f;

        public float stepOffset { get; set; } = 0.3f;

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                float width = radius * 2f;
                float tall = height > width ? height : width;
                return new Bounds(transform.TransformPoint(center), new Vector3(width * scale.x, tall * scale.y, width * scale.z));
            }
        }

        // There is no contact solver here: the motion is applied as given, except that a fall stops on the top
        // of a solid box below (the ground).
        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 from = transform.position;
            Vector3 to = from + motion;
            foreach (BoxCollider c in Object.FindObjectsOfType<BoxCollider>())
            {
                Bounds b = c.bounds;
                if (motion.y < 0f && c.enabled && !c.isTrigger && to.x >= b.center.x - b.extents.x && to.x <= b.max.x
                    && to.z >= b.center.z - b.extents.z && to.z <= b.max.z && b.max.y <= from.y && b.max.y > to.y)
                {
                    to.y = b.max.y;
                }
            }
            transform.position = to;
            return CollisionFlags.None;
        }
    }
}
