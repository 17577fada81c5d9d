// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects): plain holders of the
// settings the game sets; nothing is rendered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ScreenOverlay : MonoBehaviour
    {
        public float intensity;
        public Texture2D texture;
    }

    public class BloomOptimized : MonoBehaviour { }

    public class VignetteAndChromaticAberration : MonoBehaviour
    {
        public float intensity;
    }

    public class DepthOfField : MonoBehaviour
    {
        public float focalLength;
        public float focalSize;
        public float aperture;
    }
}
