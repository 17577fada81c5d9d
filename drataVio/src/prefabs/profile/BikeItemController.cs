/*
 * Displays one bike item as an icon in a category list, with a border colour for bought items and
 * a marker for the active choice. Clicks are passed to the page controller's SelectItem, which
 * toggles the item in its slot.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using static drataVio.models.Constants;
using scene;

namespace prefabs.profile
{
	public class BikeItemController : MonoBehaviour
	{
		private static readonly Color boughtColor = new Color32(1, 173, 239, 255);
		private static readonly Color defaultColor = new Color32(0, 0, 0, 255);

		public Image icon;
		public Image border;
		public Image activeIcon;

		private BikeBuilderPageController _pageController;
		private BikeItem _item;
		private bool _bought;
		private bool _active;

		public void Init(BikeBuilderPageController pageController, BikeItem item)
		{
			_pageController = pageController;
			_item = item;
			// Expects an icon sprite registered under the item id; a missing id throws from the
			// lookup.
			icon.sprite = ResourceHolder.bikeIconsNamed[item.id];
		}

		public void Hide()
		{
			if (gameObject.activeSelf)
			{
				gameObject.SetActive(false);
			}
		}
		
		/// <summary>
		/// Colours and the marker change only when a flag changes. Both flags start false, so a
		/// first call with false leaves the border and marker as set in the prefab.
		/// </summary>
		public void Show(bool bought, bool active)
		{
			if (bought != _bought)
			{
				_bought = bought;
				border.color = _bought ? boughtColor : defaultColor;
			}
			if (active != _active)
			{
				_active = active;
				activeIcon.SetActive(_active);
			}
			if (!gameObject.activeSelf)
			{
				gameObject.SetActive(true);
			}
		}

		public BikeItem item
		{
			get
			{
				return _item;
			}
		}
			
		public void OnClick()
		{
			_pageController.SelectItem(_item);
		}
	}
}
