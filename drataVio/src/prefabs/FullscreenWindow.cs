/*
 * Base for windows hosted by Fullscreen: close and back buttons play a close sound and route
 * through Fullscreen, and subclasses may override IsFeedback to change what happens after hiding.
 */
using UnityEngine;

namespace prefabs
{
    public abstract class FullscreenWindow : MonoBehaviour
    {
        public bool IsInstantiated()
        {
            // A null scene name marks a reference that is not in a scene yet, which makes
            // GetFullscreen instantiate it.
            return gameObject.scene.name != null;
        }

        public virtual void Hide()
        {
            // delegate to Fullscreen
            Fullscreen.Hide(this);
        }

        public void OnCloseClick()
        {
            scene.audio.Sound.WINDOW_CLOSE.Play();
            Hide();
        }

        public void OnBackClick()
        {
            scene.audio.Sound.WINDOW_CLOSE.Play();
            Fullscreen.Back();
        }

        public virtual bool IsFeedback()
        {
            return false;
        }
    }
}
