/*
 * Base for subtitle actions: Prepare stores the cutscene, which the waits in Run poll, then starts
 * Run with the Subtitles display.
 */
namespace drataVio.cutscene.subtitles
{
	using UnityEngine;
	using RSG;

	public abstract class AAction : MonoBehaviour
	{
		protected ACutscene _parent;

		public abstract IPromise Run(Subtitles subs);

		public IPromise Prepare(ACutscene parent, Subtitles subs)
		{
			_parent = parent;
			return Run(subs);
		}
	}
}
