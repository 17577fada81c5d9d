/*
 * Drives the avatar editor: it keeps a working selection of one item per slot and compares it with
 * what the user wears. From there the user can toggle items, reset, switch between the build and
 * change views, and buy or save. While enabled, every User.Changed event rebuilds the worn sets
 * for both sexes in Refresh. RefreshItemsToShow then passes the selection to the cart list, item
 * box, detail box, buttons and preview.
 */
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.adt;
using static drataVio.models.Constants;
using drataVio.models.i18n;
using drataVio.models.types;
using drataVio.tutorial;
using UnityEngine;
using UnityEngine.UI;
using scene;
using scene.audio;
using Object = System.Object;
using AvatarItem = drataVio.models.Constants.AvatarItem;

namespace prefabs.profile
{
  public class AvatarPageController : FullscreenWindow
  {
    public PreviewImageController previewImage;
    public GameObject buttonBackToProfile;
    public GameObject buttonBackToBuild;
    public Text userCoins;
    public GameObject avatarChangeContainer;
    public GameObject avatarBuildContainer;
    public AvatarChangeController avatarChange;
    public ItemBoxController itemBox;
    public CartItemListController cartItemList;
    public GameObject itemDetailBox;
    public GameObject priceBox;
    public Text itemTitle;
    public Text itemPrice;
    public UpgradeButton2 buyAndSaveButton;
    public Button resetButton;

    /// <summary>
    /// Once filled, this must hold a Slot.avatar entry, because several methods read that key
    /// directly.
    /// </summary>
    private Dictionary<Slot, AvatarItem> _actives = new Dictionary<Slot, AvatarItem>();
    private AvatarItem _originalAvatar;
    private Dictionary<Slot, AvatarItem> _originals;

    private Dictionary<Slot, AvatarItem> _maleOriginals;
    private Dictionary<Slot, AvatarItem> _femaleOriginals;

    /// <summary>
    /// Writes the given avatar into the stored baseline for its sex, changing that dictionary.
    /// Returns the ids in the dictionary's enumeration order.
    /// </summary>
    public int[] GetOriginalItems(AvatarItem avatar)
    {
      Dictionary<Slot, AvatarItem> originalItems = avatar.sex == drataVio.models.types.AvatarItem.Sex.male
        ? _maleOriginals
        : _femaleOriginals;
      originalItems[Slot.avatar] = avatar;
      return originalItems.Select(e => e.Value.id).ToArray();
    }
    
    private void OnEnable()
    {
      User.Changed += Refresh;
    }

    private void OnDisable()
    {
      User.Changed -= Refresh;
    }

    private void Refresh()
    {
      Feedback.AddTutorialStep(Tutorial.AvatarStep()).MaybeShowTutorial();

      userCoins.text = Models.user.coin.ToString("N0");

      Dictionary<Slot, AvatarItem> items = new Dictionary<Slot, AvatarItem>();
      // Only items whose flag in the user's item map is true form the worn set; two such items in
      // one slot make Add throw.
      foreach (int itemID in Models.user.avatarItems.Where(e => e.Value).Select(e => e.Key))
      {
        AvatarItem item = Models.con.avatarItems[itemID];
        items.Add(item.slot, item);
      }

      // Builds an opposite-sex counterpart for each worn item, and these serve as the other sex's
      // baseline. Slots with no counterpart are left out.
      Dictionary<Slot, AvatarItem> userItems = new Dictionary<Slot, AvatarItem> ();
      foreach (AvatarItem item in items.Values)
      {
        AvatarItem candidate = FindUserCandidate(item);
        if (candidate != null) userItems.Add(candidate.slot, candidate);
      }

      _originalAvatar = items[Slot.avatar];
      if (items[Slot.avatar].sex == drataVio.models.types.AvatarItem.Sex.male)
      {
        _maleOriginals = items;
        _femaleOriginals = userItems;
      }
      else
      {
        _maleOriginals = userItems;
        _femaleOriginals = items;
      }

      // The selection is seeded from the worn set only when empty, so later refreshes keep the
      // user's pending changes.
      if (_actives.Count == 0)
      {
        _actives = new Dictionary<Slot, AvatarItem>(items);
      }
      
      RefreshItemsToShow();
    }

    private void RefreshItemsToShow(AvatarItem itemToShow = null)
    {
      _originals = _actives[Slot.avatar].sex == drataVio.models.types.AvatarItem.Sex.male ? _maleOriginals : _femaleOriginals;

      // Cart entries are active slot/item pairs that are not equal to the baseline pair. For
      // example, a new hat with the worn shirt unchanged shows only the hat.
      Dictionary<Slot, AvatarItem> cartItems = _actives
        .Except(_originals)
        .ToDictionary(e => e.Key, e => e.Value);

      cartItemList.Refresh(cartItems);
      itemBox.Refresh(_actives);
      ShowItemDetails(itemToShow);
      RefreshButtons();
      previewImage.SetData(_actives);
    }

    /// <summary>
    /// Searches every item the user owns, ignoring the flag, for one of the opposite sex in the
    /// same slot. An exact slotID match is returned at once; otherwise the first same-slot hit in
    /// key order is returned, or null.
    /// </summary>
    private AvatarItem FindUserCandidate(AvatarItem item)
    {
      AvatarItem nilCandidate = null;
      foreach (int itemID in Models.user.avatarItems.Keys)
      {
        AvatarItem candidate = Models.con.avatarItems[itemID];
        if (candidate.sex != item.sex && candidate.slot == item.slot)
        {
          if (candidate.slotID == item.slotID) return candidate;
          if (nilCandidate == null) nilCandidate = candidate;
        }
      }
      return nilCandidate;
    }

    public void SelectItem(AvatarItem item)
    {
      AvatarItem current;
      // Selecting the item already active in its slot toggles it off. Non-removable slots fall
      // back to the baseline item and others become empty, then Refresh rereads user data.
      if (_actives.TryGetValue(item.slot, out current) && current.id == item.id)
      {
        if (item.slot.nonRemovable)
        {
          _actives[item.slot] = _originals[item.slot];
        }
        else
        {
          _actives.Remove(item.slot);
        }

        Refresh();
      }
      else
      {
        _actives[item.slot] = item;
        RefreshItemsToShow(item);
      }
    }

    public void DeactivateItem(AvatarItem item)
    {
      SelectItem(item);
    }

    private static bool EqualItems(Dictionary<Slot, AvatarItem> items1, Dictionary<Slot, AvatarItem> items2)
    {
      // A slot absent from a dictionary counts as id 0, so an absent slot and an item with id 0
      // compare equal.
      foreach (Slot slot in Slot.SORTED_SLOTS)
      {
        AvatarItem item1;
        AvatarItem item2;
        items1.TryGetValue(slot, out item1);
        items2.TryGetValue(slot, out item2);

        int id1 = item1 == null ? 0 : item1.id;
        int id2 = item2 == null ? 0 : item2.id;

        if (id1 != id2) return false;
      }

      return true;
    }

    private void RefreshButtons()
    {
      // Gender is compared with the avatar read at the last Refresh, and items with the baseline
      // of the active sex. Reset ignores a gender switch because ResetItems keeps the chosen
      // avatar.
      bool changedGender = _actives[Slot.avatar].id != _originalAvatar.id;
      bool changedItems = !EqualItems(_actives, _originals);

      buyAndSaveButton.SetActive(changedGender || changedItems);
      resetButton.SetActive(changedItems);

      if (!changedGender && !changedItems) return;

      int coins = GetCartCoins();
      if (coins > 0)
      {
        buyAndSaveButton.SetStyle(UpgradeButton2.Style.COINS);
        buyAndSaveButton.SetLabel(Models.i18n.Get("avatar.buyAndSave2", "price", coins.ToString("N0")));
      }
      else
      {
        buyAndSaveButton.SetStyle(UpgradeButton2.Style.DEFAULT);
        buyAndSaveButton.SetLabel(Models.i18n.Get("save"));
      }
    }

    private void ShowItemDetails(AvatarItem item)
    {
      if (item == null)
      {
        itemDetailBox.SetActive(false);
        return;
      }
      itemDetailBox.SetActive(true);
      itemTitle.text = item.name;

      int price = item.GetUserPrice();
      if (price > 0)
      {
        priceBox.SetActive(true);
        itemPrice.text = price.ToString("N0");
      }
      else
      {
        priceBox.SetActive(false);
      }
    }

    public void OnResetItemsClick()
    {
      Sound.BUTTON.Play();
      ResetItems();
    }

    private void ResetItems()
    {
      AvatarItem avatar = _actives[Slot.avatar];
      _actives = new Dictionary<Slot, AvatarItem>(_originals) {[Slot.avatar] = avatar};

      Refresh();
    }

    public void OnBuyAndSaveClick()
    {
      Sound.BUTTON.Play();

      // Sends every active item id, including unchanged ones, not only the cart entries.
      int[] items = _actives.Select(e => e.Value.id).ToArray();
      int coins = GetCartCoins();

      // A free save runs at once and then copies the user's new image into their group member
      // entry. A positive price goes through the purchase confirmation dialog.
      if (coins == 0)
      {
        new SetAvatarItems(new ActionButton(buyAndSaveButton), items, coins).Run(a =>
        {
          if (Models.user.hasGroup)
          {
            Models.group.members[Models.user.userID].image = Models.user.image;
          }
        });
      }
      else
      {
        Dialog.ConfirmBuy(coins, new SetAvatarItems(new ActionButton(buyAndSaveButton), items, coins));
      }
    }

    /// <summary>
    /// Sums the user price of every active item, unchanged ones included; a total of 0 selects the
    /// plain save path.
    /// </summary>
    private int GetCartCoins()
    {
      return _actives.Values.Sum(v => v.GetUserPrice());
    }

    public void ShowAvatarBuild()
    {
      avatarChangeContainer.SetActive(false);
      buttonBackToBuild.SetActive(false);
      avatarBuildContainer.SetActive(true);
      buttonBackToProfile.SetActive(true);
    }

    public void ChangeAvatar(Dictionary<Slot, AvatarItem> newActives)
    {
      ShowAvatarBuild();
      // The given selection replaces the working set as is, and Refresh recomputes the baselines
      // and views from it.
      _actives = newActives;
      Refresh();
    }

    public void OnBackToBuildClick()
    {
      Sound.BUTTON.Play();

      ResetItems();
      ShowAvatarBuild();
    }

    public void OnChangeAvatarClick()
    {
      Sound.BUTTON.Play();

      avatarBuildContainer.SetActive(false);
      buttonBackToProfile.SetActive(false);
      avatarChangeContainer.SetActive(true);
      buttonBackToBuild.SetActive(true);
      avatarChange.SetData(_actives);
    }

    public void OnCoinsClick()
    {
      Sound.BUTTON.Play();
      Fullscreen.Show<Shop>(p => p.ShowPage("shop_coins"));
    }
  }
}
