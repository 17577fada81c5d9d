/*
 * At startTime turns the unit toward target and labels currentAction; the promise resolves without
 * waiting for the turn, which queues behind any turn in progress.
 */
namespace drataVio.cutscene.unit
{
	using UnityEngine;
	using RSG;

	public class Look : AAction
	{
		public float startTime;
		public Transform target;

		public override IPromise Run(Unit unit)
		{
			return App.promiseTimer.WaitUntil(timeData => !_parent.isRunning || timeData.elapsedTime >= startTime)
				.Then(() => {
					if (_parent.isRunning)
					{
						unit.LookAt(target.transform);
					}
					unit.currentAction = "look (" + target.name + ") @" + startTime;
					return Promise.Resolved();
				});
		}

	}
}
