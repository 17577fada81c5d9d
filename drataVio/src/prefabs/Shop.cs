/*
 * Shop window with tabbed pages and an item detail view. Tabs and pages are matched by Unity tag:
 * ShowPage recolours every tab and activates only the pages whose tag equals the requested one.
 * The last instance to wake or show a page is kept in a static field, so static ShowDetails and
 * HideDetails can reach it. Only one item is selected at a time. The coin label follows User
 * changes while the window is enabled.
 */
using System.Linq;
using drataVio.core;
using drataVio.models;
using scene;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;
using core.ads;

namespace prefabs {

	public sealed class Shop : FullscreenWindow {

		static readonly Color ACTIVE_BG_COLOR = new Color32(40, 80, 100, 255);
		static readonly Color INACTIVE_BG_COLOR = new Color32(0, 0, 0, 255);
		static readonly Color HIGHLIGHT_BG_COLOR = new Color32(126, 126, 126, 255);
		static readonly Color PRESSED_BG_COLOR = new Color32(100, 199, 244, 255);
		static readonly ColorBlock SELECTED = Utilities.SimpleColorBlock(ACTIVE_BG_COLOR);
		static readonly ColorBlock NOT_SELECTED = Utilities.SimpleColorBlock(INACTIVE_BG_COLOR, HIGHLIGHT_BG_COLOR, PRESSED_BG_COLOR);

		public Button[] tabs;
		public GameObject[] pages;
		public Text userCoins;

		public ItemDetailView detailView;

		static Shop _instance;
		string _activeTag;
		IShopItem _activeItem;

		private void Awake() => _instance = this;

		private void OnEnable() {
			ChangeEventSource<User>.Changed += OnUserChanged;
			Sound.WINDOW_OPEN.Play();
		}

		private void OnDisable() => ChangeEventSource<User>.Changed -= OnUserChanged;


		public void MaybeHide(AnimationEvent e) {
			// Called from an animation event. The window stays active only when the event comes
			// from the ShopFadeIn state; events from any other state deactivate it.
			gameObject.SetActive(e.animatorStateInfo.IsName("ShopFadeIn"));
		}

		public void OnTabClick(string pageTag) {
			Sound.BUTTON.Play();
			ShowPage(pageTag);
		}

		public void ShowCurrent() {
			if (_activeTag == null) {
				// Only when no page has been chosen yet. If the user owns as many premium items as
				// are configured, the duration-items page opens; otherwise the items page opens.
				ShowPage(Models.con.premiumItems.Count == Models.user.premiumItems.Count ? "shop_durationItems" : "shop_items");
			}
		}

		public void ShowPage(string pageTag) {
			// Asking for the page already shown does nothing, so the detail view stays open.
			if (pageTag == _activeTag) return;
			_instance = this;
			_activeTag = pageTag;

			detailView.Hide();

			// Update the tabs.
			foreach (var tab in tabs) {
				tab.colors = tab.CompareTag(pageTag) ? SELECTED : NOT_SELECTED;
			}

			// Show the selected page.
			foreach (var page in pages) {
				page.SetActive(page.CompareTag(pageTag));
			}
		}


		public void OnItemClick(IShopItem item) {
			Sound.BUTTON.Play();
			ShowDetails(item);
		}

		/// <summary>
		/// Needs an instance set by Awake or ShowPage, because _instance is null until then.
		/// </summary>
		public static void ShowDetails(IShopItem item) => _instance.DoShowDetails(item);

		private void DoShowDetails(IShopItem item) {
			// Unselects the previous item so that only one shows as selected.
			if (_activeItem != null) {
				_activeItem.Unselect();
			}

			_activeItem = item;
			_activeItem.Select();
			detailView.Show(_activeItem);
		}

		public static void HideDetails() => _instance.DoHideDetails();

		private void DoHideDetails() {
			if (_activeItem != null) {
				// _activeItem is not cleared here, so the next ShowDetails calls Unselect on it
				// again.
				_activeItem.Unselect();
			}
			detailView.Hide();
		}

		public void OnUserChanged() => userCoins.text = Models.user.coin.ToString("N0");
	}
}
