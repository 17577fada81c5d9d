/*
 * Fades an Image from startColor to endColor over fadeSeconds, starting startTime seconds after
 * Run, and hides it at the end if the end colour is fully transparent.
 */
namespace drataVio.cutscene.camera
{
	using UnityEngine;
	using UnityEngine.UI;
	using RSG;
	using core;

	public class ColorTransition : AAction
	{
		public float startTime;
		public float fadeSeconds;
		public Color startColor;
		public Color endColor;
		public Image target;

		public override IPromise Run(Camera cam)
		{
			if (!_parent.isRunning)
			{
				return Promise.Resolved();
			}
			return App.promiseTimer.WaitUntil(timeData => !_parent.isRunning || timeData.elapsedTime >= startTime)
				.Then(() => {
					return App.promiseTimer.WaitUntil(timeData => {
							if (!_parent.isRunning)
							{
								return true;
							}
							var progress = timeData.elapsedTime / fadeSeconds;
							// At progress 0 nothing is applied, so the image keeps its previous
							// state until the fade advances.
							if (progress > 0f)
							{
								target.SetActive(true);
								target.color = Color.Lerp(startColor, endColor, progress);
							}
							// A fade to alpha 0 deactivates the image so it no longer covers the
							// view.
							if (progress >= 1f && endColor.a == 0f)
							{
								target.SetActive(false);
							}
							return !_parent.isRunning || progress >= 1f;
						});
				});
		}
	}
}
