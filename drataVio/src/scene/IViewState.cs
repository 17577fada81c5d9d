/*
 * A view state: its view, camera and camera state, snapshots, an update link, and enter and leave
 * hooks.
 */
using System;

namespace scene {
	public interface IViewState {
		CameraState GetCameraState();

		IView GetView();

		ACameraController GetViewCamera();

		IViewState MakeSnapshot();

		IViewState Updated { get; set; }

		void SetEnterAction(Action enter);

		void OnEnter(IViewState origin);

		void OnLeave(IViewState target);
	}
}
