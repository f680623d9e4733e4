// Stand-in for the Unity engine: the navigation agent, moving in straight lines.
namespace UnityEngine.AI
{
    /// <summary>
    /// A straight-line mover: no navigation mesh and no obstacles.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;

        public Vector3 destination { get; private set; }
        public bool hasPath { get; private set; }
        /// <summary>
        /// Always false here, unlike Unity, where it is true while a requested path is still being
        /// computed.
        /// </summary>
        public bool pathPending => false;
        public float remainingDistance => hasPath ? (destination - transform.position).magnitude : 0;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            hasPath = false;
            return true;
        }

        internal override void Tick(float deltaTime)
        {
            float step = speed * deltaTime;

            if (!hasPath) {
                return;
            } else if (remainingDistance <= step) {
                transform.position = destination;
                hasPath = false;
            } else {
                transform.position += (destination - transform.position) * (step / remainingDistance);
            }
        }
    }
}
