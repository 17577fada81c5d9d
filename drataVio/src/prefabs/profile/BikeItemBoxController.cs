/*
 * Shows the item list for one bike category at a time, inside a box that opens on demand. Init
 * creates one pooled category container per key of boxCategories. ShowCategory later finds the
 * matching container in the pool and makes it the only active one. Refresh forwards the pending
 * setup to that container only, so Init must run before any ShowCategory call.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using static drataVio.models.Constants;
using drataVio.models.types;
using BikeItem = drataVio.models.Constants.BikeItem;

namespace prefabs.profile
{
	public class BikeItemBoxController : MonoBehaviour
	{
		/// <summary>
		/// Maps each box to the item categories it lists; frame also covers exhaust and frame
		/// decal, and tank covers the tank decal.
		/// </summary>
		public static readonly Dictionary<Category, HashSet<Category>> boxCategories = new Dictionary<Category, HashSet<Category>> {
			{ Category.frame, new HashSet<Category>{ Category.frame, Category.exhaust, Category.decalFrame} },
			{ Category.fork, new HashSet<Category>{ Category.fork} },
			{ Category.wheels, new HashSet<Category>{ Category.wheels} },
			{ Category.fender, new HashSet<Category>{ Category.fender} },
			{ Category.seat, new HashSet<Category>{ Category.seat} },
			{ Category.tank, new HashSet<Category>{ Category.tank, Category.decalTank} },
			{ Category.bar, new HashSet<Category>{ Category.bar} },
			{ Category.lamp, new HashSet<Category>{ Category.lamp} },
		};

		public BikeBuilderPageController pageController;
		public BikeCategoryController categoryContainerPrefab;

		private BikeCategoryController _activeCategory;

		public void Init()
		{
			using (var adder = Pool.Adder(categoryContainerPrefab))
			{
				foreach (Category c in boxCategories.Keys)
				{
					adder.AddTo(gameObject).Init(pageController, c);
				}
			}
		}

		public void Refresh(Dictionary<Category, BikeItem> actives)
		{
			if (_activeCategory != null)
			{
				// Hidden containers are not refreshed here; ShowCategory is followed by a Refresh
				// call to bring the new one up to date.
				_activeCategory.Refresh(actives);
			}
		}

		public void ShowCategory(Category category)
		{
			HideCategory();
			// First throws if Init created no container for this category, so only keys of
			// boxCategories are valid.
			_activeCategory = Pool.Get(categoryContainerPrefab).First(v => v.category == category);
			_activeCategory.SetActive(true);
			gameObject.SetActive(true);
		}

		public void HideCategory()
		{
			if (_activeCategory != null)
			{
				_activeCategory.SetActive(false);
				_activeCategory = null;
			}
		}
	}
}
