/*
 * Keeps one avatar cart row per slot, created in Awake in SORTED_SLOTS order, and refreshes them
 * from a slot-to-item map.
 */
using System.Collections.Generic;
using drataVio.core;
using drataVio.models.adt;
using drataVio.models.types;
using drataVio.tutorial;
using UnityEngine;
using UnityEngine.UI;
using scene;
using scene.audio;

namespace prefabs.profile
{
  public class CartItemListController : MonoBehaviour
  {
    public AvatarPageController pageController;
    public CartItemController cartItemPrefab;
    private readonly Dictionary<Slot, CartItemController> _items = new Dictionary<Slot, CartItemController>();

    private void Awake()
    {
      foreach (Slot slot in Slot.SORTED_SLOTS)
      {
        CartItemController item = gameObject.AddInstance(cartItemPrefab);
        item.Init(pageController);
        _items.Add(slot, item);
      }
    }

    public void Refresh(Dictionary<Slot, drataVio.models.Constants.AvatarItem> newItems)
    {
      gameObject.SetActive(false);

      foreach (KeyValuePair<Slot, CartItemController> entry in _items)
      {
        drataVio.models.Constants.AvatarItem item;
        // A slot missing from the map gives null, which clears that row.
        newItems.TryGetValue(entry.Key, out item);
        entry.Value.SetItem(item);
      }

      // Unlike the bike cart list, this container is reactivated even when the cart is empty.
      gameObject.SetActive(true);
    }
  }
}
