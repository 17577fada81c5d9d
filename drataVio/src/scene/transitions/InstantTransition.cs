/*
 * Switches views at once, sets the target camera to its state without animation and returns an
 * already resolved promise.
 */
using RSG;

namespace scene.transitions {
    public sealed class InstantTransition : ATransition {
        protected override IPromise DoRun(IViewState origin, IViewState target) {
            origin.OnLeave(target);
            target.OnEnter(origin);
            target.GetViewCamera().SetState(target.GetCameraState());
            return Promise.Resolved();
        }
    }
}
