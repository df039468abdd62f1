// Stand-in for Unity's NavMeshAgent: moves its transform straight toward the destination on the flat, at its speed, each frame.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 destination;
        bool hasPath;

        public float speed { get; set; } = 3.5f;

        public float stoppingDistance { get; set; }

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;

        public bool autoTraverseOffMeshLink { get; set; } = true;

        public bool isStopped { get; set; }

        public Vector3 velocity { get; set; }

        // Paths are worked out at once.
        public bool pathPending
        {
            get { return false; }
        }

        public bool isOnNavMesh
        {
            get { return isActiveAndEnabled; }
        }

        public float remainingDistance
        {
            get { return hasPath ? Flat(destination - transform.position).magnitude : 0f; }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh)
            {
                return false;
            }
            destination = target;
            hasPath = true;
            return true;
        }

        public void ResetPath()
        {
            hasPath = false;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            hasPath = false;
            velocity = Vector3.zero;
            return true;
        }

        /// <summary>
        /// Here the agent is at full speed at once, never turns the transform and keeps its height.
        /// In Unity the agent accelerates and, by default, rotates to face its motion.
        /// </summary>
        void Update()
        {
            if (!hasPath || isStopped)
            {
                return;
            }
            Vector3 to = Flat(destination - transform.position);
            float distance = to.magnitude;
            if (distance <= stoppingDistance || distance <= 0f)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 dir = to / distance;
            float step = speed * Time.deltaTime;
            if (step > distance)
            {
                step = distance;
            }
            transform.position = transform.position + dir * step;
            velocity = dir * speed;
        }

        static Vector3 Flat(Vector3 v)
        {
            return new Vector3(v.x, 0f, v.z);
        }
    }
}
