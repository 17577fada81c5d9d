/*
 * Base map region component holding a region, its ID and a state icon. SetState hides the icon for
 * "none" and otherwise shows the sprite looked up by that state name.
 */
using drataVio.core;
using drataVio.map.regions;
using scene;
using UnityEngine;

namespace drataVio.map
{
	public abstract class ARegionController : MonoBehaviour
	{
		public int regionID;
		public Region region;
		public SpriteRenderer stateIcon;

		// basic
		public void SetState(string state)
		{
			switch (state)
			{
				case "none":
					stateIcon.sprite = null;
					stateIcon.SetActive(false);
					break;
				default:
					stateIcon.sprite = ResourceHolder.mapStatesNamed[state];
					stateIcon.SetActive(true);
					break;
			}
		}
	}
}
