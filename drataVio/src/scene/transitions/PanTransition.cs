/*
 * Switches views immediately, then pans the target camera to its state; the returned promise
 * follows the pan.
 */
using RSG;

namespace scene.transitions {
    public sealed class PanTransition : ATransition {
        protected override IPromise DoRun(IViewState origin, IViewState target) {
            origin.OnLeave(target);
            target.OnEnter(origin);

            return target.GetViewCamera().PanTo(target.GetCameraState());
        }
    }
}
