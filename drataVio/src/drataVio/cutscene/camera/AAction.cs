/*
 * Base for camera cutscene actions: Prepare stores the cutscene, which the wait conditions in Run
 * poll, then starts Run on the given camera.
 */
namespace drataVio.cutscene.camera
{
	using UnityEngine;
	using RSG;

	public abstract class AAction : MonoBehaviour
	{
		protected ACutscene _parent;

		public abstract IPromise Run(Camera cam);

		public IPromise Prepare(ACutscene parent, Camera cam)
		{
			_parent = parent;
			return Run(cam);
		}
	}
}
