// Stand-in for Unity's UnityEngine.UI scrolling and layout: plain holders; no layout is computed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public RectTransform viewport;
        public float scrollSensitivity = 1f;
        public float verticalNormalizedPosition;
    }

    public class LayoutGroup : UIBehaviour { }

    public class LayoutElement : UIBehaviour
    {
        public float preferredWidth = -1f;
        public float preferredHeight = -1f;
    }

    public static class CanvasUpdateRegistry
    {
        public static bool IsRebuildingLayout() => false;
    }
}
