/*
 * Lists the bike parts for one category tab and marks which are owned and which are fitted. Init
 * must set the category before the object is enabled. OnEnable reads the category to pick the
 * slots from BikeItemBoxController.boxCategories and fills the content container from the object
 * pool. Refresh later restyles the pooled controllers.
 */
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using drataVio.models;
using drataVio.models.types;
using UnityEngine;

namespace prefabs.profile
{
  public class BikeCategoryController : MonoBehaviour
  {
    public GameObject contentContainer;
    public BikeItemController bikeItemPrefab;

    private BikeBuilderPageController _pageController;
    private Category _category;

    public Category category
    {
      get { return _category; }
    }

    public void Init(BikeBuilderPageController pageController, Category category)
    {
      _pageController = pageController;
      _category = category;
    }

    private void OnEnable()
    {
      HashSet<Category> slots = BikeItemBoxController.boxCategories[_category];
      // Only parts that are buyable or already bought are listed, grouped by slot, then quality,
      // then slotID.
      drataVio.models.Constants.BikeItem[] items = Models.con.bikeItems.Values
        .Where(v => slots.Contains(v.slot))
        .Where(v => v.IsBuyableOrBought())
        .OrderBy(v => v.slot)
        .ThenBy(v => v.quality)
        .ThenBy(v => v.slotID)
        .ToArray();

      using (GOPoolAdder<BikeItemController> adder = Pool.Adder(bikeItemPrefab))
      {
        foreach (drataVio.models.Constants.BikeItem item in items)
        {
          adder.AddTo(contentContainer).Init(_pageController, item);
        }
      }
    }

    public void Refresh(Dictionary<Category, drataVio.models.Constants.BikeItem> actives)
    {
      foreach (BikeItemController ic in Pool.Get<BikeItemController>(bikeItemPrefab))
      {
        drataVio.models.Constants.BikeItem item = ic.item;

        bool isBought = Models.user.bikeItems.ContainsKey(item.id);
        bool isActive;
        drataVio.models.Constants.BikeItem actItem;
        // A part counts as active only when the active map holds an item with the same id in its
        // slot.
        isActive = actives.TryGetValue(item.slot, out actItem) && actItem.id == item.id;
        ic.Show(isBought, isActive);
      }
    }
  }
}
