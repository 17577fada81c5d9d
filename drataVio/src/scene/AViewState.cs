/*
 * State of one view tied to a camera state. Entering activates the view, runs the subclass hook,
 * then a one-shot enter action. Leaving runs the subclass hook and hides the view only when the
 * target uses another view, so switching between states of one view never hides it.
 */
using System;

namespace scene {
	public abstract class AViewState : IViewState {
		protected readonly IView view;
		protected CameraState cameraState;

		private Action customEnterAction;

		protected abstract void DoEnter(IViewState origin);

		protected abstract void DoLeave(IViewState target);

		protected AViewState(IView view, CameraState cameraState) {
			this.view = view;
			this.cameraState = cameraState;
		}

		public CameraState GetCameraState() {
			return cameraState;
		}

		public IView GetView() {
			return view;
		}

		public ACameraController GetViewCamera() {
			return view.GetCamera();
		}

		/// <summary>
		/// Unlocked states take the camera's current pose, so returning restores where the camera
		/// was left; locked states keep their fixed pose.
		/// </summary>
		public IViewState MakeSnapshot() {
			if (cameraState.locked) return this;
			cameraState = GetViewCamera().GetState();
			return this;
		}

		public IViewState Updated {
			get;
			set;
		}

		public void SetEnterAction(Action enter) {
			customEnterAction = enter;
		}

		public void OnEnter(IViewState origin) {
			view.SetActive(true);
			DoEnter(origin);
			if (customEnterAction != null) {
				customEnterAction();
				// Cleared after running so the action fires on one entry only.
				customEnterAction = null;
			}
		}

		public void OnLeave(IViewState target) {
			DoLeave(target);
			if (view != target.GetView()) view.SetActive(false);
		}

		/// <summary>
		/// Gives "Outer.Inner" for nested types, with a trailing "*" while an enter action is
		/// pending.
		/// </summary>
		public override string ToString() {
			var type = GetType();

			return (
				type.IsNested ? type.DeclaringType.Name + "." : ""
			) + type.Name + (
				customEnterAction != null ? "*" : ""
			);
		}
	}
}
