/*
 * Map region that colors itself for challenges on wake and opens the challenge fullscreen view
 * when clicked.
 */
using UnityEngine;
using prefabs;
using models.types;

namespace drataVio.map
{
	public class ChallengeRegionController : ARegionController
	{

		void Awake()
		{
			region.SetColor(MapColors.challengeRegion);
		}

		public void HandleClick()
		{
			Fullscreen.Show<Challenge>();
		}
	}
}
