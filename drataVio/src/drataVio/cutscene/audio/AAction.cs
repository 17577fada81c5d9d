/*
 * Base for audio cutscene actions: Prepare stores the cutscene, whose running flag the wait
 * conditions in Run can poll, then starts Run.
 */
namespace drataVio.cutscene.audio
{
	using UnityEngine;
	using RSG;

	public abstract class AAction : MonoBehaviour
	{
		protected ACutscene _parent;

		public abstract IPromise Run();

		public IPromise Prepare(ACutscene parent, Audio audio)
		{
			_parent = parent;
			return Run();
		}
	}
}
