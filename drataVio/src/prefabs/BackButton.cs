/*
 * When enabled, the button is interactable only if fullscreen navigation allows going back.
 */
using UnityEngine;
using UnityEngine.UI;

using scene;

namespace prefabs
{
    public class BackButton : MonoBehaviour
    {
        public Button button;

        [System.Diagnostics.Conditional("DEBUG")]
        void OnEnable()
        {
            button.interactable = Fullscreen.IsBackAllowed();
        }
    }
}
