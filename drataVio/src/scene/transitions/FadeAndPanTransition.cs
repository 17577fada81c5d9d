using RSG;

namespace scene.transitions {
    public sealed class FadeAndPanTransition : ATransition {
        protected override IPromise DoRun(IViewState origin, IViewState target) {
            ACameraController originCam = origin.GetViewCamera();
            ACameraController targetCam = target.GetViewCamera();

            // if the target view is currently active, pan the camera to the current camera state first
            if (target.GetView().IsActive()) {
                return Promise.All(
                    targetCam.PanTo(target.GetCameraState()),
                    originCam
                        .FadeOut()
                        .Then(delegate {
                            origin.OnLeave(target);
                            target.OnEnter(origin);
                            // The camera gets the target state while the screen is black, before
                            // fading back in.
                            targetCam.SetState(target.GetCameraState());
                            return targetCam.FadeIn();
                        })
                    );
            }

            // otherwise, fade in the target view to its current camera state
            return originCam
                .FadeOut()
                .Then(delegate {
                    origin.OnLeave(target);
                    target.OnEnter(origin);

                    return Promise.All(
                        targetCam.FadeIn(),
                        targetCam.PanTo(target.GetCameraState())
                    );
                });
        }
    }
}
