/*
 * Holds three sprite renderers for background, middle and foreground layers.
 */
using UnityEngine;

namespace drataVio.town
{
    public class GroupPatch : MonoBehaviour
    {
        public SpriteRenderer background, middle, foreground;
    }
}
