/*
 * Lists every map-region medal and marks the ones the player has unlocked. The medal objects are
 * created once, on first access, and are then reused. Each user change updates only their opacity.
 */
using System.Collections.Generic;
using UnityEngine;
using drataVio.core;
using drataVio.models;
using scene;

namespace prefabs.profile
{
	public class MedalsPageController : FullscreenWindow
	{
		public GameObject medalsContainer;
		public Medal medalPrefab;

		private List<Medal> _medals;

		private List<Medal> medals
		{
			get
			{
				if (_medals == null)
				{
					_medals = new List<Medal>();
					// The bound is inclusive, so ITERATIONS_PER_MAP + 1 medals are made, with ids
					// from 0 to ITERATIONS_PER_MAP.
					for (int i = 0; i <= drataVio.models.Map.ITERATIONS_PER_MAP; i++)
					{
						Medal item = medalsContainer.AddInstance(medalPrefab);
						item.SetData(i);
						_medals.Add(item);
					}
				}
				return _medals;
			}
		}

		void OnEnable()
		{
			ChangeEventSource<User>.Changed += Refresh;
		}

		void OnDisable()
		{
			ChangeEventSource<User>.Changed -= Refresh;
		}

		private void Refresh()
		{
			foreach (Medal medal in medals)
			{
				// A medal counts as unlocked once the user's iteration is past it; iteration 3
				// unlocks medals 0, 1 and 2.
				medal.Unlocked(medal.medalID < Models.user.iteration);
			}
		}
	}
}
