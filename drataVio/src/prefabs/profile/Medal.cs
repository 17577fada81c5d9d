/*
 * Shows one map-region medal with a localized title and image, and dims it when locked. Unlocked
 * reads the CanvasGroup on the same object, so one must be present.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.models;

namespace prefabs.profile
{
	public class Medal : MonoBehaviour
	{
		public Image image;
		public Text title;

		public int medalID { get; private set; }

		public void SetData(int medalID)
		{
			this.medalID = medalID;
			title.text = Models.i18n.Get("map.region." + medalID);
			image.sprite = scene.ResourceHolder.mapImagesNamed[medalID];
		}

		public void Unlocked(bool unlocked)
		{
			// Locked medals stay visible at a quarter of full opacity.
			GetComponent<CanvasGroup>().alpha = unlocked ? 1f : 0.25f;
		}
	}
}
