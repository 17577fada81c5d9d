/*
 * After startTime, sends the unit through the waypoints in order, starting each leg only once the
 * unit is within stopping distance of the previous point.
 */
namespace drataVio.cutscene.unit
{
	using System.Collections.Generic;
	using UnityEngine;
	using RSG;

	public class Move : AAction
	{
		public float startTime;
		public Transform[] waypoints;

		public override IPromise Run(Unit unit)
		{
			return App.promiseTimer.WaitUntil(timeData => !_parent.isRunning || timeData.elapsedTime > startTime)
				.Then(() => {
					if (!_parent.isRunning)
					{
						return Promise.Resolved();
					}
					var commands = new List<System.Func<IPromise>>();
					foreach (var t in waypoints)
					{
						commands.Add(RunTo(unit, t));
					}
					return Promise.Sequence(commands);
				});
		}

		/// <summary>
		/// A point already within stopping distance makes RunToPosition return early, and this leg
		/// then ends on the next poll.
		/// </summary>
		private System.Func<IPromise> RunTo(Unit u, Transform t)
		{
			return delegate() {
				u.RunToPosition(t.position);
				u.currentAction = "move (" + t.name + ") @" + startTime;
				return App.promiseTimer.WaitUntil(timeData => !_parent.isRunning || u.IsOnTargetPosition(t.position));
			};
		}

	}
}
