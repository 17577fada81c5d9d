/*
 * Holds a flight step until more than seconds have passed, or until the cutscene stops.
 */
namespace drataVio.cutscene.camera
{
	using UnityEngine;
	using RSG;

	public class Wait : AAction
	{
		public float seconds;

		public override IPromise Run(Camera cam)
		{
			return App.promiseTimer.WaitUntil(timeData => !_parent.isRunning || timeData.elapsedTime > seconds);
		}
	}
}
