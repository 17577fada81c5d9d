/*
 * Starts a particle system enableTime seconds after Run, lets it play for duration seconds, then
 * stops, clears and hides it; stopping the cutscene cuts either phase short.
 */
namespace drataVio.cutscene.misc
{
	using UnityEngine;
	using RSG;
	using core;

	public class ParticleEffect : AAction
	{
		public ParticleSystem effect;
		public float enableTime;
		public float duration;

		public override IPromise Run()
		{
			return App.promiseTimer.WaitUntil(timeData => {
					if (timeData.elapsedTime >= enableTime)
					{
						effect.SetActive(true);
						// Stop and Clear before Play restart the system with no leftover
						// particles.
						effect.Stop();
						effect.Clear();
						effect.Play();
					}
					return !_parent.isRunning || timeData.elapsedTime >= enableTime;
				})
				.Then(() => {
					// duration counts from the start of this wait, that is, from when the effect
					// started.
					return App.promiseTimer.WaitUntil(timeData => {
							if (!_parent.isRunning || timeData.elapsedTime >= duration)
							{
								effect.Stop();
								effect.Clear();
								effect.SetActive(false);
							}
							return !_parent.isRunning || timeData.elapsedTime >= duration;
						});
				});
		}
	}
}
