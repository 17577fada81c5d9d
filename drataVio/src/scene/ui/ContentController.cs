/*
 * Component that exposes one public Window reference.
 */
using prefabs;
using UnityEngine;

namespace scene.ui
{
    public class ContentController : MonoBehaviour
    {
        public Window window;
    }
}
