// Stand-in for Unity's UnityEngine.AI.NavMeshAgent: walks its transform straight toward the destination each frame at speed, arriving within a millimetre (a MonoBehaviour here, so the frame loop updates it).
namespace UnityEngine.AI
{
    public class NavMeshAgent : MonoBehaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public int avoidancePriority = 50;

        public Vector3 destination { get; private set; }
        public bool hasPath { get; private set; }
        public bool pathPending => false;
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, destination) : 0f;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            ResetPath();
            return true;
        }

        public void ResetPath() => hasPath = false;

        public void CompleteOffMeshLink() { }

        private void Update()
        {
            if (!hasPath || remainingDistance <= stoppingDistance) return;
            var offset = destination - transform.position;
            var flat = new Vector3(offset.x, 0f, offset.z);
            if (flat.sqrMagnitude > 0f) transform.rotation = Quaternion.LookRotation(flat);
            var step = Mathf.Min(speed * Time.deltaTime, offset.magnitude);
            // the agent arrives: the last millimetre is not crept over at an ever slower speed
            transform.position = offset.magnitude - step < 0.001f ? destination : transform.position + offset.normalized * step;
        }
    }
}
