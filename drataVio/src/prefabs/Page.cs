/*
 * Base for pages shown inside a window. Each page supplies a title and reports its RectTransform
 * size, and by default it closes by hiding the window silently.
 */
using UnityEngine;

namespace prefabs
{
    public abstract class Page : MonoBehaviour
    {

        public abstract string GetTitle();

        public bool IsInstantiated()
        {
            return gameObject.scene.name != null;
        }
        
        public virtual Rect GetDimensions()
        {
            return (transform as RectTransform).rect;
        }

        public virtual void Close()
        {
            Window.HideSilently();
        }
    }
}
