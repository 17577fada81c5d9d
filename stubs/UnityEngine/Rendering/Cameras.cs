// Stand-in for Unity's cameras and UI roots (Camera, Canvas, CanvasGroup, Screen, TouchScreenKeyboard): values and simple projection math; nothing is drawn.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public float fieldOfView = 60f;
        public int cullingMask = -1;

        public static Camera main => System.Array.Find(FindObjectsOfType<Camera>(), c => c.enabled && c.CompareTag("MainCamera"));

        private float Width => Screen.width * rect.width;
        private float Height => Screen.height * rect.height;
        private float Focal => 1f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var ndcX = local.x * Focal * Height / (Width * local.z);
            var ndcY = local.y * Focal / local.z;
            return new Vector3((ndcX + 1f) * 0.5f * Width, (ndcY + 1f) * 0.5f * Height, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var ndcX = position.x / Width * 2f - 1f;
            var ndcY = position.y / Height * 2f - 1f;
            var local = new Vector3(ndcX * Width / (Height * Focal), ndcY / Focal, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        private float _alpha = 1f;

        public float alpha
        {
            get => _alpha;
            set => _alpha = Mathf.Clamp01(value);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at a 1080 by 1920 portrait screen, so safeArea covers the whole
        /// screen, while Unity reports the device's actual pixels and insets.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static Rect safeArea => new Rect(0f, 0f, width, height);
    }

    public class TouchScreenKeyboard
    {
        public enum Status { Visible, Done, Canceled, LostFocus }

        public Status status { get; set; } = Status.Visible;
    }
}
