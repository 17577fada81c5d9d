/*
 * Scene singleton that exposes its inspector-assigned HUD, overlay and content controllers through
 * static properties. It also defines the default button colour block from the three colours.
 */
using prefabs;
using UnityEngine;

namespace scene.ui {
    public class UiController : MonoBehaviour {
        public static readonly Color NORMAL_COLOR = new Color32(255, 255, 255, 255);
        public static readonly Color HIGHLIGHTED_COLOR = new Color32(135, 135, 135, 255);
        public static readonly Color PRESSED_COLOR = new Color32(47, 46, 44, 255);
        public static readonly UnityEngine.UI.ColorBlock DEFAULT_COLORS = drataVio.core.Utilities.SimpleColorBlock(NORMAL_COLOR, HIGHLIGHTED_COLOR, PRESSED_COLOR);

        /// <summary>
        /// The static accessors read the instance set in Awake, so they work only after Awake has
        /// run.
        /// </summary>
        public static HeadUpDisplayController headUpDisplay {get {return instance._headUpDisplay;}}
        public static OverlayController overlay {get {return instance._overlay;}}
        public static ContentController content {get {return instance._content;}}

        private static UiController instance;

        public HeadUpDisplayController _headUpDisplay;
        public OverlayController _overlay;
        public ContentController _content;

        private void Awake() {
            instance = this;
        }
    }
}
