/*
 * Starts the action lists of all listed units together and resolves when the actions of every unit
 * have finished.
 */
namespace drataVio.cutscene.unit
{
	using System.Collections.Generic;
	using UnityEngine;
	using RSG;

	public class Units : MonoBehaviour
	{
		public Unit[] units;
		private ACutscene _parent;

		public IPromise StartEffects(ACutscene parent)
		{
			_parent = parent;
			return Promise.All(PrepareAll());
		}

		private List<IPromise> PrepareAll()
		{
			var promises = new List<IPromise>();
			foreach (var unit in units)
			{
				promises.Add(unit.Begin(_parent));
			}
			return promises;
		}

		/// <summary>
		/// Same as StartEffects; each call starts the actions of every unit again.
		/// </summary>
		public IPromise Go(ACutscene parent)
		{
			_parent = parent;
			return Promise.All(PrepareAll());
		}
	}
}
