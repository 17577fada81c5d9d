/*
 * Shows a medal summary with a progress count and the most recent medals, at most three of them.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;

namespace prefabs.profile
{
	public class ProfileMedalInfo : MonoBehaviour
	{
		public Text medalTitle;
		public GameObject medalContainer;
		public ProfileMedal medalPrefab;

		public void Refresh(IUserProfileable user)
		{
			// The medal count is one below the user's iteration and is capped at
			// ITERATIONS_PER_MAP.
			int iteration = user.iteration - 1;
			if (iteration > drataVio.models.Map.ITERATIONS_PER_MAP)
			{
				iteration = drataVio.models.Map.ITERATIONS_PER_MAP;
			}
			medalTitle.text = Models.i18n.Get("profileNewMedals") + " (" + iteration + " / " + drataVio.models.Map.ITERATIONS_PER_MAP + ")";

			using (var adder = Pool.Adder(medalPrefab))
			{
				// Adds medals from newest to oldest and stops after i reaches iteration - 2. For
				// example, iteration 5 shows 5, 4 and 3, and iteration 0 shows only medal 0.
				for (int i = iteration; i >= 0; i--)
				{
					adder.AddTo(medalContainer).SetData(i);
					if (i <= iteration - 2)
					{
						break;
					}
				}
			}
		}
	}
}
