/*
 * Turns the camera's vignette effect on or off at once and resolves immediately.
 */
namespace drataVio.cutscene.camera
{
	using UnityEngine;
	using RSG;
	using UnityStandardAssets.ImageEffects;

	public class Vignette : AAction
	{
		/// <summary>
		/// Hides the inherited Behaviour.enabled; Run reads this field.
		/// </summary>
		public bool enabled;

		public override IPromise Run(Camera cam)
		{
			var fx = cam.GetComponent<VignetteAndChromaticAberration>();
			fx.enabled = enabled;
			return Promise.Resolved();
		}
	}
}
