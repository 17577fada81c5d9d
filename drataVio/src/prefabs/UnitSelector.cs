/*
 * Switches a unit selector button between its active and inactive colours for background and icon,
 * and can dim the icon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class UnitSelector: MonoBehaviour
    {
        public Color iconInactiveColor;

        public Color iconActiveColor;

        public Color backgroundInactiveColor;

        public Color backgroundActiveColor;

        public Image background;

        public Image icon;

        public void Select()
        {
            background.color = backgroundActiveColor;
            icon.color = iconActiveColor;
        }

        public void Unselect()
        {
            background.color = backgroundInactiveColor;
            icon.color = iconInactiveColor;
        }

        public void Disable()
        {
            // Only the alpha drops, to 0.2, and the icon's current hue is kept. A later Select or
            // Unselect sets the full configured colours again.
            var color = icon.color;
            color.a = 0.2f;
            icon.color = color;
        }
    }
}
