// Stand-in for Unity's physics (Physics, Physics2D, RaycastHit2D, Collider2D, Rigidbody): no shapes; a 2D ray hits the
// enabled 2D collider on an active object standing where it starts (within half a unit), else nothing.
namespace UnityEngine
{
    public static class Physics
    {
        public static bool autoSimulation = true;
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
                if (c.enabled && ((Vector2)c.transform.position - origin).magnitude < 0.5f) return new RaycastHit2D(c);
            return default;
        }
    }

    public class Collider2D : Behaviour { }

    public struct RaycastHit2D
    {
        readonly Collider2D m_collider;

        internal RaycastHit2D(Collider2D collider) { m_collider = collider; }

        public Collider2D collider => m_collider;
        public Transform transform => m_collider != null ? m_collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.m_collider != null;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }
}
