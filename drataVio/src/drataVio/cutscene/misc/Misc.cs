/*
 * Starts every misc action on the listed objects at once and resolves when all of them have
 * finished.
 */
namespace drataVio.cutscene.misc
{
	using System.Collections.Generic;
	using UnityEngine;
	using RSG;

	public class Misc : MonoBehaviour
	{
		public AAction[] elements;

		private ACutscene _parent;

		public IPromise StartEffects(ACutscene parent)
		{
			_parent = parent;
			return Promise.All(PrepareAll());
		}

		private List<IPromise> PrepareAll()
		{
			var promises = new List<IPromise>();
			foreach (var element in elements)
			{
				// Takes every action on the element's GameObject, so two entries on the same
				// object run its actions twice.
				foreach (var action in element.GetComponents<AAction>())
				{
					promises.Add(action.Prepare(_parent));
				}
			}
			return promises;
		}
	}
}
