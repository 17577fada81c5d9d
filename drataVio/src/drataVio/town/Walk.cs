/*
 * Moves a rigidbody through Waypoints in a loop, starting at curWaypoint. Each waypoint sets a
 * constant-speed velocity toward it and turns the object to face it; once the squared distance
 * drops below 1, the next index is taken, wrapping to 0 after the last.
 */
using UnityEngine;

namespace drataVio.town
{
    public class Walk : MonoBehaviour
    {
        public Transform[] Waypoints;
        public float Speed;
        public int curWaypoint;

        private Rigidbody _rigidBody;

        private int _waypoint;
        private Vector3 _target;

        void Start()
        {
            _rigidBody = GetComponent<Rigidbody>();
            _waypoint = curWaypoint;
            NextWaypoint();
        }

        void NextWaypoint()
        {
            _target = Waypoints[_waypoint].position;
            var dir = _target - transform.position;
            // Velocity is set only when switching waypoints, so drift is not corrected on the way.
            _rigidBody.velocity = dir.normalized * Speed;
            transform.LookAt(_target);
        }

        void Update()
        {
            var dist = (_target - transform.position).sqrMagnitude;
            if (dist < 1f)
            {
                _waypoint++;
                if (_waypoint >= Waypoints.Length)
                {
                    _waypoint = 0;
                }
                NextWaypoint();
            }
        }
    }
}
