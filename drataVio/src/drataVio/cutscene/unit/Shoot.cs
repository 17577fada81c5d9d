/*
 * At startTime labels the action, turns the unit to target and sets its shooting state, then waits
 * until elapsed time reaches startTime + seconds or the cutscene stops.
 */
namespace drataVio.cutscene.unit
{
	using UnityEngine;
	using RSG;

	public class Shoot : AAction
	{
		public float startTime;
		public float seconds;
		public Transform target;

		public override IPromise Run(Unit unit)
		{
			return App.promiseTimer.WaitUntil(timeData => !_parent.isRunning || timeData.elapsedTime >= startTime)
				.Then(() => {
					if (!_parent.isRunning)
					{
						return Promise.Resolved();
					}
					unit.currentAction = "shoot (" + target.name + "/" + seconds + ") @" + startTime;
					unit.ShootAt(target.transform, seconds);
					return App.promiseTimer.WaitUntil(timeData => !_parent.isRunning || timeData.elapsedTime >= startTime + seconds);
				});
		}
	}
}
