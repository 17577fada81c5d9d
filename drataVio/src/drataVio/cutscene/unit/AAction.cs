/*
 * Base for unit actions: Prepare stores the cutscene, whose running flag the waits in Run poll,
 * then starts Run for the given unit.
 */
namespace drataVio.cutscene.unit
{
	using UnityEngine;
	using RSG;

	public abstract class AAction : MonoBehaviour
	{
		protected ACutscene _parent;

		public abstract IPromise Run(Unit unit);

		public IPromise Prepare(ACutscene parent, Unit unit)
		{
			_parent = parent;
			return Run(unit);
		}
	}
}
