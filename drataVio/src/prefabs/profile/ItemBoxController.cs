/*
 * Fills the avatar item grid and restyles it for the current selection. The grid is built lazily
 * on the first Refresh, when the pool has no controllers for the prefab, and holds items of both
 * sexes. Each Refresh then hides the items that do not match the active avatar's sex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using drataVio.models;
using drataVio.models.adt;
using static drataVio.models.Constants;
using UnityEngine;
using UnityEngine.UI;
using scene;
using scene.audio;
using Object = System.Object;

namespace prefabs.profile
{
  public class ItemBoxController : MonoBehaviour
  {
    public AvatarPageController pageController;
    public AvatarItemController avatarItemPrefab;
    public GameObject avatarItemContainer;

    private void Init()
    {
      // Avatar-slot items are left out; the rest are listed if buyable or bought, sorted by sex,
      // slot and slotID.
      drataVio.models.Constants.AvatarItem[] items = Models.con.avatarItems.Values
        .Where(v => v.slot != drataVio.models.types.Slot.avatar)
        .Where(v => v.IsBuyableOrBought())
        .OrderBy(v => v.sex)
        .ThenBy(v => v.slot)
        .ThenBy(v => v.slotID)
        .ToArray();

      using (GOPoolAdder<AvatarItemController> adder = Pool.Adder(avatarItemPrefab))
      {
        foreach (drataVio.models.Constants.AvatarItem item in items)
        {
          adder.AddTo(avatarItemContainer).Init(pageController, item);
        }
      }
    }

    public void Refresh(Dictionary<drataVio.models.types.Slot, drataVio.models.Constants.AvatarItem> actives)
    {
      if (Pool.Get<AvatarItemController>(avatarItemPrefab) == null) Init();

      // actives must contain the avatar slot, or this lookup throws.
      drataVio.models.types.AvatarItem.Sex sex = actives[drataVio.models.types.Slot.avatar].sex;

      foreach (AvatarItemController ic in Pool.Get<AvatarItemController>(avatarItemPrefab))
      {
        drataVio.models.Constants.AvatarItem item = ic.item;

        if (item.sex != sex)
        {
          ic.Hide();
          continue;
        }

        bool isBought = Models.user.avatarItems.ContainsKey(item.id);
        bool isActive;
        drataVio.models.Constants.AvatarItem actItem;
        // An item is active when the selection holds one with the same id in its slot.
        isActive = actives.TryGetValue(item.slot, out actItem) && actItem.id == item.id;
        ic.Show(isBought, isActive);
      }
    }
  }
}
