/*
 * Changes the camera's field of view to fov after startTime, either at once when animationSeconds
 * is zero or by a linear blend over that time.
 */
namespace drataVio.cutscene.camera
{
	using UnityEngine;
	using RSG;

	public class Fov : AAction
	{
		public float startTime;
		public float animationSeconds;

		public float fov;

		public override IPromise Run(Camera cam)
		{
			// Captured at Run, before the start delay has passed.
			var startFov = cam.fieldOfView;
			var endFov = fov;

			return App.promiseTimer.WaitUntil(timeData => !_parent.isRunning || timeData.elapsedTime >= startTime)
				.Then(delegate() {
					if (!_parent.isRunning)
					{
						return Promise.Resolved();
					}
					if (animationSeconds == 0)
					{
						cam.fieldOfView = endFov;
						return Promise.Resolved();
					}
					return App.promiseTimer.WaitUntil(timeData => {
							if (!_parent.isRunning)
							{
								return true;
							}
							var progress = timeData.elapsedTime / animationSeconds;
							// Mathf.Lerp clamps progress above 1, so the last frame lands exactly
							// on endFov.
							cam.fieldOfView = Mathf.Lerp(startFov, endFov, progress);
							return !_parent.isRunning || progress >= 1f;
						});
				});
		}
	}
}
