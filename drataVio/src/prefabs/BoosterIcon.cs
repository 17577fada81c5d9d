/*
 * Shows a booster icon fully opaque when enabled and dimmed to 0.4 alpha otherwise.
 */
using UnityEngine;

namespace prefabs
{
    public sealed class BoosterIcon : MonoBehaviour
    {
        [SerializeField] CanvasGroup canvasGroup;

        public void SetEnabled(bool enabled)
        {
            canvasGroup.alpha = enabled ? 1.0f : 0.4f;
        }
    }
}
