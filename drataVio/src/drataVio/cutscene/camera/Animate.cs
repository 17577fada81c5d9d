/*
 * Moves the camera toward this object's position and orientation, the fov value and the
 * depth-of-field settings, all driven by one progress value over animationSeconds, with no start
 * delay.
 */
namespace drataVio.cutscene.camera
{
	using UnityEngine;
	using RSG;
	using UnityStandardAssets.ImageEffects;

	public class Animate : AAction
	{
		public float fov;

		public float animationSeconds;

		public float fLength;
		public float fSize;
		public float aperture;

		public override IPromise Run(Camera cam)
		{
			var startPos = cam.transform.position;
			var startOrientation = cam.transform.localEulerAngles;
			var startFov = cam.fieldOfView;

			var endPos = transform.position;
			var endOrientation = transform.localEulerAngles;
			var endFov = fov;

			// Accumulates deltaTime itself; progress = animationTime / animationSeconds, so 0.5 s
			// into a 2 s move gives 0.25.
			var animationTime = 0f;

			// The camera must carry a DepthOfField component, which Rig requires.
			DepthOfField camDof = cam.GetComponent<DepthOfField>();
			var startFocalSize = camDof.focalSize;
			var startFocalLength = camDof.focalLength;
			var startAperture = camDof.aperture;

			return App.promiseTimer.WaitUntil(timeData => {
					// Stopping the cutscene resolves at once and leaves the camera partway through
					// the blend.
					if (!_parent.isRunning)
					{
						return true;
					}
					animationTime += timeData.deltaTime;
					var progress = animationTime / animationSeconds;

					// Lerp clamps progress to 1, so the frame that overshoots ends exactly on the
					// end values.
					cam.transform.position = Vector3.Lerp(startPos, endPos, progress);
					cam.transform.localEulerAngles = Vector3.Lerp(startOrientation, endOrientation, progress);
					cam.fieldOfView = Mathf.Lerp(startFov, endFov, progress);

					camDof.focalSize = Mathf.Lerp(startFocalSize, fSize, progress);
					camDof.focalLength = Mathf.Lerp(startFocalLength, fLength, progress);
					camDof.aperture = Mathf.Lerp(startAperture, aperture, progress);

					return animationTime >= animationSeconds;
				});
		}

	}
}
