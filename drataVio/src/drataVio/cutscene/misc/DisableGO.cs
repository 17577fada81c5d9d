/*
 * Deactivates a GameObject disableTime seconds after Run; if the cutscene stops earlier, it is
 * deactivated at that moment instead.
 */
namespace drataVio.cutscene.misc
{
	using UnityEngine;
	using RSG;

	public class DisableGO : AAction
	{
		public GameObject go;
		public float disableTime;

		public override IPromise Run()
		{
			return App.promiseTimer.WaitUntil(timeData => {
				if (timeData.elapsedTime >= disableTime || !_parent.isRunning)
				{
					go.SetActive(false);
				}
				return !_parent.isRunning || timeData.elapsedTime >= disableTime;
			});
		}
	}
}
