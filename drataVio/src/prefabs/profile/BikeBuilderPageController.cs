/*
 * Drives the bike-builder screen, where the player chooses one item per slot and then saves or
 * buys the result. The saved setup from the user model is kept in _originals, and the pending
 * choices are kept in _actives. Every edit goes through Refresh, which pushes _actives to the cart
 * list, item box, buttons and preview. The cart and the price come from comparing and summing the
 * two maps. Clicks on the preview are hit-tested to open the item box on the matching category,
 * and BikeItemController entries call back into SelectItem.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using static drataVio.models.Constants;
using drataVio.models.types;
using drataVio.tutorial;
using scene;
using scene.audio;
using BikeItem = drataVio.models.Constants.BikeItem;

namespace prefabs.profile
{
	public class BikeBuilderPageController : FullscreenWindow
	{
		/// <summary>
		/// Saved setup keyed by slot, rebuilt from the user model on every user change.
		/// </summary>
		private Dictionary<Category, BikeItem> _originals = new Dictionary<Category, BikeItem>();
		/// <summary>
		/// Pending setup being edited, keyed by slot; a slot with no entry means the slot is empty.
		/// </summary>
		private Dictionary<Category, BikeItem> _actives = new Dictionary<Category, BikeItem>();

		public BikePreviewController previewImage;
		public Text userCoins;
		public BikeItemBoxController itemBox;
		public BikeCartItemListController cartItemList;
		public UpgradeButton2 buyAndSaveButton;
		public Button resetButton;

		private Vector3 _prevMousePosition;

		/// <summary>
		/// Hover highlighting is recomputed only when the pointer has moved since the last frame,
		/// so a still mouse costs no raycast.
		/// </summary>
		void Update ()
		{
			if (_prevMousePosition == Input.mousePosition)
			{
				return;
			}
			// A zero-direction ray tests only the point itself, so the hit is whichever 2D
			// collider lies under the pointer.
			var hit = Physics2D.Raycast(Input.mousePosition, Vector2.zero);
			if (hit)
			{
				previewImage.Hover(hit.transform);
			}
			else
			{
				previewImage.UnhoverAll();
			}
			_prevMousePosition = Input.mousePosition;
		}

		/// <summary>
		/// Init runs before subscribing, so the item box has its category containers before the
		/// first user-change refresh reaches it.
		/// </summary>
		void OnEnable()
		{
			Init();
			ChangeEventSource<User>.Changed += OnUserChange;
		}

		void OnDisable()
		{
			ChangeEventSource<User>.Changed -= OnUserChange;
		}
			
		private void Init()
		{
			itemBox.Init();

			Feedback.AddTutorialStep(Tutorial.BikeStep()).MaybeShowTutorial();
		}

		private void OnUserChange()
		{
			userCoins.text = Models.user.coin.ToString("N0");
			_originals.Clear();
			// Only items whose owned flag is true count as saved; at most one may share a slot, or
			// Add throws.
			foreach (int id in Models.user.bikeItems.Where(e => e.Value).Select(e => e.Key))
			{
				BikeItem item = Models.con.bikeItems[id];
				_originals.Add(item.slot, item);
			}

			// _actives is seeded only when it is empty, so pending edits survive later user
			// changes such as a coin update.
			if (_actives.Count == 0)
			{
				_actives = new Dictionary<Category, BikeItem>(_originals);
			}

			Refresh();
		}

		private void Refresh()
		{
			// The cart holds the pairs of _actives not found in _originals, so it shows new or
			// changed slots; a slot only emptied adds nothing.
			cartItemList.Refresh(_actives.Except(_originals).ToDictionary(e => e.Key, e => e.Value));
			itemBox.Refresh(_actives);
			RefreshButtons();
			previewImage.SetData(_actives);
		}

		/// <summary>
		/// Clicking the item already active in its slot empties that slot; any other item replaces
		/// the slot's current choice.
		/// </summary>
		public void SelectItem(BikeItem item)
		{
			BikeItem active;
			if (_actives.TryGetValue(item.slot, out active) && active.id == item.id)
			{
				_actives.Remove(item.slot);
				Refresh();
				return;
			}
			_actives[item.slot] = item;
			Refresh();
		}

		public void DeactivateItem(BikeItem item)
		{
			// Because SelectItem toggles, this removes the item only when it is the active one in
			// its slot, and otherwise makes it active.
			SelectItem(item);
		}

		/// <summary>
		/// Compares slot by slot over Category.ALL_SORTED, with a missing entry counted as id 0.
		/// For example, {frame:5} against {frame:5, seat:7} gives 0 vs 7 on seat and returns false.
		/// </summary>
		private static bool EqualItems(Dictionary<Category, BikeItem> items1, Dictionary<Category, BikeItem> items2)
		{
			BikeItem v1, v2;
			foreach (Category slot in Category.ALL_SORTED)
			{
				items1.TryGetValue(slot, out v1);
				items2.TryGetValue(slot, out v2);
				int id1 = v1 == null ? 0 : v1.id;
				int id2 = v2 == null ? 0 : v2.id;
				if (id1 != id2)
				{
					return false;
				}
			}
			return true;
		}

		private void RefreshButtons()
		{
			bool changed = !EqualItems(_actives, _originals);
			buyAndSaveButton.SetActive(changed);
			resetButton.SetActive(changed);
			if (!changed)
			{
				return;
			}
			// The price sums GetUserPrice over every active item, not only the cart entries, and a
			// total of 0 turns the button into a plain save.
			int coins = GetCartCoins();
			if (coins > 0)
			{
				buyAndSaveButton.SetStyle(UpgradeButton2.Style.COINS);
				// N0 adds culture group separators with no decimals, e.g. 1500 becomes "1,500" in
				// en-US.
				buyAndSaveButton.SetLabel(Models.i18n.Get("bike.buyAndSave2", "price", coins.ToString("N0")));
			}
			else
			{
				buyAndSaveButton.SetStyle(UpgradeButton2.Style.DEFAULT);
				buyAndSaveButton.SetLabel(Models.i18n.Get("save"));
			}
		}

		public void OnResetClick()
		{
			Sound.BUTTON.Play();
			_actives = new Dictionary<Category, BikeItem>(_originals);
			Refresh();
		}

		public void OnBuyAndSaveClick()
		{
			Sound.BUTTON.Play();
			int[] itemIDs = _actives.Values.Select(v => v.id).ToArray();
			int coins = GetCartCoins();
			// A free setup is sent at once; a paid one first goes through a buy confirmation
			// dialog, and the item box closes only on success.
			if (coins == 0)
			{
				new SetBikeItems(new ActionButton(buyAndSaveButton), itemIDs, coins)
					.Run(r => itemBox.SetActive(false));
			}
			else
			{
				Dialog.ConfirmBuy(coins, new SetBikeItems(new ActionButton(buyAndSaveButton), itemIDs, coins)
					.SetOnSuccess(r => itemBox.SetActive(false)));
			}
		}

		public void OnClick()
		{
			var hit = Physics2D.Raycast(Input.mousePosition, Vector2.zero);
			if (hit)
			{
				// The hit object's name selects the category, so preview object names must match
				// the cases in ShowPartDetails.
				ShowPartDetails(hit.transform.name);
			}
			else
			{
				itemBox.SetActive(false);
			}
		}

		private void ShowPartDetails(string slot)
		{
			// Several preview parts open one shared box, matching the groups in
			// BikeItemBoxController.boxCategories; any other name throws.
			switch (slot)
			{
				case "frame":
				case "exhaust":
				case "decalFrame":
					itemBox.ShowCategory(Category.frame);
					break;
				case "fork":
					itemBox.ShowCategory(Category.fork);
					break;
				case "wheels":
					itemBox.ShowCategory(Category.wheels);
					break;
				case "fender":
					itemBox.ShowCategory(Category.fender);
					break;
				case "seat":
					itemBox.ShowCategory(Category.seat);
					break;
				case "tank":
				case "decalTank":
					itemBox.ShowCategory(Category.tank);
					break;
				case "bar":
					itemBox.ShowCategory(Category.bar);
					break;
				case "lamp":
					itemBox.ShowCategory(Category.lamp);
					break;
				default:
					throw new ArgumentException("slot = " + slot + " doesn't exist");
			}

			// The new container is refreshed at once, so it shows the current pending choices.
			itemBox.Refresh(_actives);
		}

		private int GetCartCoins()
		{
			return _actives.Values.Sum(v => v.GetUserPrice());
		}

		public void OnCoinsClick()
		{
			Sound.BUTTON.Play();
			Fullscreen.Show<Shop>(p => p.ShowPage("shop_coins"));
		}
	}
}
