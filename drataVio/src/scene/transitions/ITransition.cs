/*
 * Moves from one view state to another, done when the promise resolves.
 */
using RSG;

namespace scene.transitions {
    public interface ITransition {
        IPromise Run(IViewState origin, IViewState target);
    }
}
