/*
 * Renders the pending bike setup and highlights the part under the pointer. SetData turns the slot
 * map into one item id per category, in ALL_SORTED order, for the base class. Hover and UnhoverAll
 * tint the cached part images.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using drataVio.models;
using drataVio.models.types;
using static drataVio.models.Constants;
using BikeItem = drataVio.models.Constants.BikeItem;

namespace prefabs.profile
{
	public class BikePreviewController : AbstractBikeImage
	{
		public BikeBuilderPageController pageController;

		private Image[] _allImages;

		void Awake()
		{
			// Caches all eleven part images so Hover and UnhoverAll can loop over them.
			_allImages = new Image[] { frame, fork, wheels, fender, seat, tank, bar, lamp, exhaust, decalFrame, decalTank };
		}

		public void SetData(Dictionary<Category, BikeItem> actives)
		{
			// Calling Awake here fills _allImages even when SetData runs before Unity's own Awake
			// call.
			Awake();
			BikeItem v;
			SetAllImages(
				Category.ALL_SORTED.Select(c => actives.TryGetValue(c, out v) ? v.id : 0).ToArray()
			);
		}

		public void Hover(Transform tx)
		{
			foreach (Image image in _allImages)
			{
				// Only the image whose transform was hit gets the highlight colour; all the others
				// are reset to white.
				image.color = image.transform == tx ? scene.ui.UiController.HIGHLIGHTED_COLOR : Color.white;
			}
		}

		public void UnhoverAll()
		{
			foreach (Image image in _allImages)
			{
				image.color = Color.white;
			}
		}
	}
}
