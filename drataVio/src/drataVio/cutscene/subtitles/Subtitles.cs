/*
 * Owns the subtitle Text: Begin shows it and starts every subtitle action on the actions object in
 * parallel, each timing itself from Begin; End hides it.
 */
namespace drataVio.cutscene.subtitles
{
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	using RSG;
	using models;
	using core;

	public class Subtitles : MonoBehaviour
	{
		public Text display;
		public string currentAction;
		public Transform actions;

		private List<IPromise> PrepareActions(ACutscene parent)
		{
			var ret = new List<IPromise>();
			// Only components on actions itself are used, not those on its children.
			foreach (var action in actions.GetComponents<AAction>())
			{
				ret.Add(action.Prepare(parent, this));
			}
			return ret;
		}

		public IPromise Begin(ACutscene parent)
		{
			display.SetActive(true);
			return Promise.All(PrepareActions(parent));
		}

		public void End()
		{
			display.SetActive(false);
		}
	}
}
