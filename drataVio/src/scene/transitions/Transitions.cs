/*
 * Shared transition instances plus static helpers that pass one of them to GameController's view
 * navigation. The To helpers call NextView and the Replace helpers call ReplaceView, each
 * forwarding the optional restore action unchanged. Back takes any transition for ViewBack, and
 * BackInstant calls ViewBackInstant. The helpers only choose the transition and the GameController
 * method.
 */
using System;

namespace scene.transitions {
    public static class Transitions {
        /// <summary>
        /// The transition classes hold no fields, so one shared instance of each serves every
        /// navigation.
        /// </summary>
        public static readonly ITransition FADE_AND_PAN = new FadeAndPanTransition();
        public static readonly ITransition FADE = new FadeTransition();
        public static readonly ITransition INSTANT = new InstantTransition();
        public static readonly ITransition PAN = new PanTransition();

        public static void FadeAndPanTo(IViewState target, Action customRestoreAction = null) {
            GameController.instance.NextView(FADE_AND_PAN, target, customRestoreAction);
        }

        public static void FadeAndPanReplace(IViewState target, Action customRestoreAction = null) {
            GameController.instance.ReplaceView(FADE_AND_PAN, target, customRestoreAction);
        }

        public static void FadeTo(IViewState target, Action customRestoreAction = null) {
            GameController.instance.NextView(FADE, target, customRestoreAction);
        }

        public static void FadeReplace(IViewState target, Action customRestoreAction = null) {
            GameController.instance.ReplaceView(FADE, target, customRestoreAction);
        }

        public static void InstantTo(IViewState target, Action customRestoreAction = null) {
            GameController.instance.NextView(INSTANT, target, customRestoreAction);
        }

        public static void InstantReplace(IViewState target, Action customRestoreAction = null) {
            GameController.instance.ReplaceView(INSTANT, target, customRestoreAction);
        }

        public static void PanTo(IViewState target, Action customRestoreAction = null) {
            GameController.instance.NextView(PAN, target, customRestoreAction);
        }

        public static void PanReplace(IViewState target, Action customRestoreAction = null) {
            GameController.instance.ReplaceView(PAN, target, customRestoreAction);
        }

        /// <summary>
        /// Accepts any transition, unlike the fixed-transition helpers above.
        /// </summary>
        public static void Back(ITransition transition) {
            GameController.instance.ViewBack(transition);
        }

        public static void BackInstant() {
            GameController.instance.ViewBackInstant();
        }
    }
}
