/*
 * Keeps one cart row per bike category, created once in Awake, and refreshes them all from a
 * category-to-item map.
 */
using System.Collections.Generic;
using drataVio.core;
using static drataVio.models.Constants;
using drataVio.models.types;
using UnityEngine;

namespace prefabs.profile
{
  public class BikeCartItemListController : MonoBehaviour
  {
    public BikeBuilderPageController pageController;
    public BikeCartItemController cartItemPrefab;

    private readonly Dictionary<Category, BikeCartItemController> _items = new Dictionary<Category, BikeCartItemController>();

    private void Awake()
    {
      foreach (Category category in Category.ALL_SORTED)
      {
        BikeCartItemController item = gameObject.AddInstance(cartItemPrefab);
        item.Init(pageController);
        _items.Add(category, item);
      }
    }

    public void Refresh(Dictionary<Category, drataVio.models.Constants.BikeItem> newItems)
    {
      gameObject.SetActive(false);

      foreach (KeyValuePair<Category, BikeCartItemController> entry in _items)
      {
        drataVio.models.Constants.BikeItem item;
        // A category missing from the map gives null, which clears that row.
        newItems.TryGetValue(entry.Key, out item);
        entry.Value.SetItem(item);
      }

      // The list is shown again only when at least one item is in the cart.
      gameObject.SetActive(newItems.Count > 0);
    }
  }
}
