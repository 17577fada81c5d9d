/*
 * Activates a GameObject enableTime seconds after Run; if the cutscene stops first, the wait ends
 * and the object is left as it is.
 */
namespace drataVio.cutscene.misc
{
	using UnityEngine;
	using RSG;

	public class EnableGO : AAction
	{
		public GameObject go;
		public float enableTime;

		public override IPromise Run()
		{
			return App.promiseTimer.WaitUntil(timeData => {
				if (timeData.elapsedTime >= enableTime)
				{
					go.SetActive(true);
				}
				return !_parent.isRunning || timeData.elapsedTime >= enableTime;
			});
		}
	}
}
