/*
 * Kills the unit at startTime unless the cutscene has already stopped; currentAction is labelled
 * in either case, for example "die @4".
 */
namespace drataVio.cutscene.unit
{
	using RSG;

	public class Die : AAction
	{
		public float startTime;

		public override IPromise Run(Unit unit)
		{
			return App.promiseTimer.WaitUntil(timeData => !_parent.isRunning || timeData.elapsedTime >= startTime)
				.Then(() => {
					if (_parent.isRunning)
					{
						unit.Die();
					}
					unit.currentAction = "die @" + startTime;
					return Promise.Resolved();
				});
		}
	}
}
