// Stand-in for Unity's navigation, written from the project's own calls, not Unity's source:
// the walkable area is the ground plane y = 0 and agents go straight to their destination.
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        // The nearest point of the plane y = 0, when it is within maxDistance.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit();
            if (Mathf.Abs(sourcePosition.y) > maxDistance)
                return false;
            hit.position = new Vector3(sourcePosition.x, 0, sourcePosition.z);
            return true;
        }
    }

    public class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool updateRotation = true;
        public int areaMask = NavMesh.AllAreas;
        public bool isStopped;
        public Vector3 velocity;
        bool pathSet;
        Vector3 target;

        public bool hasPath
        {
            get { return pathSet; }
        }

        // Measured on the ground plane.
        public float remainingDistance
        {
            get { return pathSet ? Flat(target - transform.position).magnitude : 0f; }
        }

        public NavMeshPath path
        {
            get { return new NavMeshPath { corners = pathSet ? new Vector3[] { transform.position, target } : new Vector3[0] }; }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!enabled || !gameObject.activeInHierarchy)
                return false;
            this.target = target;
            pathSet = true;
            return true;
        }

        public void ResetPath()
        {
            pathSet = false;
        }

        static Vector3 Flat(Vector3 v)
        {
            return new Vector3(v.x, 0, v.z);
        }

        // One frame: every enabled agent with a path moves toward its destination at its speed and
        // stops stoppingDistance short of it.
        internal static void UpdateAgents(float dt)
        {
            foreach (NavMeshAgent agent in Object.FindObjectsOfType<NavMeshAgent>())
            {
                if (agent.enabled)
                    agent.Move(dt);
            }
        }

        void Move(float dt)
        {
            // An enabled agent keeps its object on the walkable ground, whatever else moved it.
            transform.position = Flat(transform.position);
            Vector3 to = Flat(target - transform.position);
            float left = to.magnitude - stoppingDistance;
            if (!pathSet || isStopped || left <= 0 || dt <= 0)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 dir = to / to.magnitude;
            float step = Mathf.Min(speed * dt, left);
            velocity = dir * (step / dt);
            transform.position += dir * step;
            if (updateRotation)
                transform.rotation = Quaternion.LookRotation(dir);
        }
    }
}
