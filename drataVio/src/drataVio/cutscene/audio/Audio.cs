/*
 * Starts a cutscene's audio: Play stops the current music, then starts every audio action on the
 * listed objects together and resolves when all have finished.
 */
namespace drataVio.cutscene.audio
{
	using System.Collections.Generic;
	using UnityEngine;
	using RSG;

	public class Audio : MonoBehaviour
	{
		public AAction[] actions;

		private ACutscene _parent;

		private List<IPromise> PrepareActions(ACutscene parent)
		{
			var promises = new List<IPromise>();
			foreach (var entity in actions)
			{
				foreach (var action in entity.GetComponents<AAction>())
				{
					promises.Add(action.Prepare(_parent, this));
				}
			}
			return promises;
		}

		public IPromise Play(ACutscene parent)
		{
			// PrepareActions reads this field rather than its argument, so it must be set before
			// that call.
			this._parent = parent;
			global::scene.audio.SoundController.StopMusic();
			return Promise.All(PrepareActions(_parent));
		}
	}
}
