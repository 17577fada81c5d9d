/*
 * Town camera that adds a shaker and image effects; a snap to a new state first asks the shaker to
 * stop.
 */
using UnityStandardAssets.ImageEffects;

namespace scene {
	public abstract class ATownCameraController  : ACameraController {
		public CameraShaker cameraShaker;

		public BloomOptimized bloomFilter;
		public VignetteAndChromaticAberration vignetteFilter;

		/// <summary>
		/// Turns on bloom and a vignette at intensity 0.2.
		/// </summary>
		protected void HandleStandalone() {
			bloomFilter.enabled = true;
			vignetteFilter.enabled = true;
			vignetteFilter.intensity = 0.2f;
		}
		
		public override void SetState(CameraState state) {
			cameraShaker.MayStopImmediately();
			base.SetState(state);
		}
	}
}
