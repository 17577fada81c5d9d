// Stand-in for Unity's physics (Physics, Physics2D, RaycastHit2D, Rigidbody): no colliders exist, so raycasts hit nothing.
namespace UnityEngine
{
    public static class Physics
    {
        public static bool autoSimulation = true;
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => default;
    }

    public struct RaycastHit2D
    {
        public Transform transform => null;

        public static implicit operator bool(RaycastHit2D hit) => false;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }
}
