// Stand-in for the Unity engine (UnityEngine.AI): NavMeshAgent. A holder of the agent's settings and of the
// destination asked for; there is no navigation mesh, so the agent is never on it and finds no path.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete = 0
    }

    public class NavMeshAgent : Behaviour
    {
        private Vector3 _destination;

        public float speed = 3.5f;
        public float stoppingDistance;
        public float radius = 0.5f;
        public int areaMask = -1;
        public bool updatePosition = true;
        public bool updateRotation = true;
        public bool updateUpAxis = true;
        public Vector3 velocity;
        public Vector3 nextPosition;

        public bool isOnNavMesh
        {
            get { return false; }
        }

        public bool pathPending
        {
            get { return false; }
        }

        public bool hasPath
        {
            get { return false; }
        }

        public NavMeshPathStatus pathStatus
        {
            get { return NavMeshPathStatus.PathComplete; }
        }

        public Vector3 desiredVelocity
        {
            get { return Vector3.zero; }
        }

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            return true;
        }

        public void ResetPath()
        {
            _destination = Vector3.zero;
        }
    }
}
