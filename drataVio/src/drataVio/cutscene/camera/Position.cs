/*
 * Moves the camera in world space to this object's position after startTime, snapping when
 * animationSeconds is zero, otherwise lerping with progress = elapsed / animationSeconds.
 */
namespace drataVio.cutscene.camera
{
	using UnityEngine;
	using RSG;

	public class Position : AAction
	{
		public float startTime;
		public float animationSeconds;

		public override IPromise Run(Camera cam)
		{
			// Captured when Run is called, which Rig does only when this step begins, so the move
			// starts wherever the previous step left the camera.
			var startPos = cam.transform.position;
			var endPos = transform.position;

			return App.promiseTimer.WaitUntil(timeData => !_parent.isRunning || timeData.elapsedTime >= startTime)
				.Then(delegate() {
					if (!_parent.isRunning)
					{
						return Promise.Resolved();
					}
					if (animationSeconds == 0)
					{
						cam.transform.position = endPos;
						return Promise.Resolved();
					}
					return App.promiseTimer.WaitUntil(timeData => {
							if (!_parent.isRunning)
							{
								return true;
							}
							var progress = timeData.elapsedTime / animationSeconds;
							cam.transform.position = Vector3.Lerp(startPos, endPos, progress);
							return !_parent.isRunning || progress >= 1f;
						});
				});
		}
	}
}
