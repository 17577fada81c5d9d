/*
 * Turns the camera to this object's local Euler angles, starting startTime seconds after Run and
 * slerping over animationSeconds, or snapping at once when that is zero.
 */
namespace drataVio.cutscene.camera
{
	using UnityEngine;
	using RSG;

	public class Angles : AAction
	{
		public float startTime;
		public float animationSeconds;

		public override IPromise Run(Camera cam)
		{
			// Captured when Run is called, not when the turn begins.
			var startAngles = cam.transform.localEulerAngles;
			var endAngles = transform.localEulerAngles;

			return App.promiseTimer.WaitUntil(timeData => !_parent.isRunning || timeData.elapsedTime >= startTime)
				.Then(delegate() {
					if (!_parent.isRunning)
					{
						return Promise.Resolved();
					}
					if (animationSeconds == 0)
					{
						cam.transform.localEulerAngles = endAngles;
						return Promise.Resolved();
					}
					return App.promiseTimer.WaitUntil(timeData => {
							var progress = timeData.elapsedTime / animationSeconds;
							// Slerp takes the short way round, so 350° to 10° turns 20°, and it
							// clamps progress so the overshooting last frame lands on endAngles.
							cam.transform.localRotation = Quaternion.Slerp(Quaternion.Euler(startAngles), Quaternion.Euler(endAngles), progress);
							return !_parent.isRunning || progress >= 1f;
						});
				});
		}
	}
}
