/*
 * Teleports the unit to target's position and rotation at startTime; the label is rewritten on
 * every poll, and nothing moves if the cutscene stops first.
 */
namespace drataVio.cutscene.unit
{
	using UnityEngine;
	using RSG;

	public class Set : AAction
	{
		public float startTime;
		public Transform target;

		public override IPromise Run(Unit unit)
		{
			return App.promiseTimer.WaitUntil(timeData => {
					if (_parent.isRunning && timeData.elapsedTime >= startTime)
					{
						unit.SetWorldPosition(target);
					}
					unit.currentAction = "set (" + target.name + ") @" + startTime;
					return !_parent.isRunning || timeData.elapsedTime >= startTime;
				});
		}
	}
}
