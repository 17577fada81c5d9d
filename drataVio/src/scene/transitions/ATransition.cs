/*
 * Base for view transitions: Run calls the subclass's DoRun and logs any rejection with
 * Debug.LogError.
 */
using RSG;
using UnityEngine;

namespace scene.transitions {
    public abstract class ATransition : ITransition {
        public IPromise Run(IViewState origin, IViewState target) {
            return DoRun(origin, target).Catch(Debug.LogError);
        }

        protected abstract IPromise DoRun(IViewState origin, IViewState target);
    }
}
