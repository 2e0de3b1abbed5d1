// Stand-in for Unity's NavMeshAgent: the whole world is walkable, and each frame the agent walks its transform straight toward its destination at its speed.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 destination;
        bool hasPath;

        public float speed { get; set; } = 3.5f;
        public bool updateRotation { get; set; } = true;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float angularSpeed { get; set; } = 120f;
        public int avoidancePriority { get; set; } = 50;
        public Vector3 velocity { get; private set; }
        public bool isOnNavMesh => isActiveAndEnabled;
        public Vector3 desiredVelocity => hasPath ? (destination - transform.position).normalized * speed : Vector3.zero;

        /// <summary>
        /// Always returns true and sets the path at once, unlike Unity, which returns false when
        /// the agent is not on a NavMesh.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        void Update()
        {
            if (Time.deltaTime <= 0) return;
            var from = transform.position;
            if (!hasPath || from == destination) { hasPath = false; velocity = Vector3.zero; return; }
            var to = Vector3.MoveTowards(from, destination, speed * Time.deltaTime);
            transform.position = to;
            velocity = (to - from) / Time.deltaTime;
            var flat = new Vector3(velocity.x, 0, velocity.z);
            if (updateRotation && flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
