/*
 * Shows the map image for one medal id.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.models;
using scene;

namespace prefabs.profile
{
	public class ProfileMedal : MonoBehaviour
	{
		public Image image;

		public void SetData(int medalID)
		{
			image.sprite = ResourceHolder.mapImagesNamed[medalID];
		}
	}
}
