/*
 * Resolves once more than seconds have elapsed, or as soon as the cutscene stops.
 */
namespace drataVio.cutscene.unit
{
	using RSG;

	public class Wait : AAction
	{
		public float seconds;

		public override IPromise Run(Unit unit)
		{
			return App.promiseTimer.WaitUntil(timeData => !_parent.isRunning || timeData.elapsedTime > seconds);
		}
	}
}
