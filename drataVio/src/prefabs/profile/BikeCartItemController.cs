/*
 * Shows one bike part in the builder's cart with its icon and, when it costs coins, its price.
 * Removing it hands the item back to the page controller to deactivate.
 */
using drataVio.core;
using drataVio.models;
using static drataVio.models.Constants;
using drataVio.models.types;
using UnityEngine;
using UnityEngine.UI;
using scene;
using scene.audio;

namespace prefabs.profile
{
  public class BikeCartItemController : MonoBehaviour
  {
    public Image icon;
    public Text coinValue;
    public Image coinIcon;

    private BikeBuilderPageController _pageController;
    private drataVio.models.Constants.BikeItem _item;

    public void Init(BikeBuilderPageController pageController)
    {
      _pageController = pageController;
      _item = null;
    }

    public void SetItem(drataVio.models.Constants.BikeItem item)
    {
      // Clearing a row that is already empty returns early, so a row that has never held an item
      // keeps its current active state.
      if (item == null)
      {
        if (_item == null) return;

        _item = null;
        gameObject.SetActive(false);
        return;
      }

      // Setting the same id again skips the sprite and price updates.
      if (_item != null && _item.id == item.id) return;

      _item = item;
      icon.sprite = ResourceHolder.bikeIconsNamed[item.id];
      int price = item.GetUserPrice();
      if (price > 0)
      {
        coinIcon.SetActive(true);
        coinValue.SetActive(true);
        coinValue.text = price.ToString("N0");
      }
      else
      {
        coinIcon.SetActive(false);
        coinValue.SetActive(false);
      }
      gameObject.SetActive(true);
    }

    public void OnRemove()
    {
      _pageController.DeactivateItem(_item);
    }
  }
}
