/*
 * Base for misc cutscene actions: Prepare stores the cutscene, which the waits in Run poll, then
 * starts Run.
 */
namespace drataVio.cutscene.misc
{
	using UnityEngine;
	using RSG;

	public abstract class AAction : MonoBehaviour
	{
		protected ACutscene _parent;

		public abstract IPromise Run();

		public IPromise Prepare(ACutscene parent)
		{
			_parent = parent;
			return Run();
		}
	}
}
