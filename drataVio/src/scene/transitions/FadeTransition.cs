/*
 * Fades the origin camera to black, swaps the views, snaps the target camera to its stored state
 * and fades it back in. The returned promise resolves after the fade-in.
 */
using RSG;

namespace scene.transitions {
    public sealed class FadeTransition : ATransition {
        protected override IPromise DoRun(IViewState origin, IViewState target) {
            ACameraController originCam = origin.GetViewCamera();
            ACameraController targetCam = target.GetViewCamera();

            // fade in the target view to its current camera state
            return originCam
                .FadeOut()
                .Then(delegate {
                    // Leave and enter run only once the fade-out has finished, while the screen is
                    // black.
                    origin.OnLeave(target);
                    target.OnEnter(origin);
                    targetCam.SetState(target.GetCameraState());

                    return targetCam.FadeIn();
                });
        }
    }
}
