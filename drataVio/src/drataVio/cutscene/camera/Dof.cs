/*
 * Blends the camera's depth-of-field focal size, focal length and aperture to set values, starting
 * startTime seconds after Run and taking animationSeconds, or applying them at once when that is
 * zero.
 */
namespace drataVio.cutscene.camera
{
	using UnityEngine;
	using RSG;
	using UnityStandardAssets.ImageEffects;

	public class Dof : AAction
	{
		public float startTime;
		public float animationSeconds;

		public float fLength;
		public float fSize;
		public float aperture;

		public override IPromise Run(Camera cam)
		{
			// Start values are read when Run is called, so a change made between Run and startTime
			// is overwritten by the blend.
			DepthOfField camDof = cam.GetComponent<DepthOfField>();
			var startFocalSize = camDof.focalSize;
			var startFocalLength = camDof.focalLength;
			var startAperture = camDof.aperture;

			return App.promiseTimer.WaitUntil(timeData => !_parent.isRunning || timeData.elapsedTime >= startTime)
				.Then(delegate() {
					if (!_parent.isRunning)
					{
						return Promise.Resolved();
					}
					if (animationSeconds == 0)
					{
						camDof.focalSize = fSize;
						camDof.focalLength = fLength;
						camDof.aperture = aperture;
						return Promise.Resolved();
					}
					return App.promiseTimer.WaitUntil(timeData => {
							if (!_parent.isRunning)
							{
								return true;
							}
							// elapsedTime counts from the start of this inner wait, so 1 s into a
							// 4 s blend gives 0.25; Mathf.Lerp clamps the final overshoot.
							var progress = timeData.elapsedTime / animationSeconds;
							camDof.focalSize = Mathf.Lerp(startFocalSize, fSize, progress);
							camDof.focalLength = Mathf.Lerp(startFocalLength, fLength, progress);
							camDof.aperture = Mathf.Lerp(startAperture, aperture, progress);
							return !_parent.isRunning || progress >= 1f;
						});
				});
		}
	}
}
