/*
 * A static entry point to the animated overlay controller held by GameController.instance, looked
 * up again on each call. Both public Show overloads wrap a consumed item result or a reward in
 * Content before showing it. Visibility is the controller object's active flag, and Close runs the
 * same path as a click on the overlay.
 */
using System;
using drataVio.core.actions;
using models.types;
using scene;

namespace prefabs.ui.overlay.animated {
    public static class AnimatedOverlay {
        private static AnimatedOverlayController animatedOverlay() {
            return GameController.instance.animatedOverlay;
        }

        private static void Show(Content content) {
            animatedOverlay().Show(content);
        }

        public static void Show(ConsumeInventoryItem.Result consumed) {
            Show(Content.For(consumed));
        }

        public static void Show(Reward reward) {
            Show(Content.For(reward));
        }

        public static void SetOnClose(Action onCloseAction) {
            animatedOverlay().SetOnClose(onCloseAction);
        }

        public static bool IsVisible() {
            return animatedOverlay().gameObject.activeSelf;
        }

        public static void Close() {
            animatedOverlay().OnClick();
        }
    }
}
