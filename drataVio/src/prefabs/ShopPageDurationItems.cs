/*
 * Builds the duration-item tiles once in Awake and keeps them in _shopItems for the life of the
 * page. While enabled, a user change updates each tile's state and refreshes the rank and sales
 * boost ads, and an ad-preload change refreshes only the ads. Each time the page is enabled it
 * clicks one tile so the details show an item.
 */
using drataVio.core;
using core.GoogleAdMob;
using drataVio.models;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class ShopPageDurationItems : MonoBehaviour
    {
        public ShopItemDuration itemPrefab;
        public LayoutGroup itemContainer;
        [SerializeField]
        private AdsRankBoost rankBoostAds;
        [SerializeField]
        private AdsSalesBoost salesBoostAds;

        private ShopItemDuration[] _shopItems;

        private void Awake()
        {
            // Skips items whose coin is -1 and orders the rest by ascending sort.
            _shopItems = Models.con.durationItems.Values
                .Where(v => v.coin != -1)
                .OrderBy(v => v.sort)
                .Select(v =>
                {
                    return itemContainer.AddInstance(itemPrefab).Init(new DurationItemModel(v));
                })
                .ToArray();
        }

        private void OnEnable()
        {
            ChangeEventSource<User>.Changed += OnUserChanged;
            AdMobPreloader.Changed += RefreshAds;
            PreSelectOneItem();
        }

        private void OnDisable()
        {
            ChangeEventSource<User>.Changed -= OnUserChanged;
            AdMobPreloader.Changed -= RefreshAds;
        }

        /// <summary>
        /// Tiles are never rebuilt here; only their state is refreshed, followed by both ads.
        /// </summary>
        private void OnUserChanged()
        {
            foreach (var item in _shopItems)
            {
                item.UpdateState();
            }

            RefreshAds();
        }

        private void RefreshAds()
        {
            rankBoostAds.Refresh();
            salesBoostAds.Refresh();
        }

        /// <summary>
        /// Performs click on item if it found in the list. Pass predicate to search item in the list of payment
        /// items.
        /// </summary>
        /// <param name="predicate">The predicate to find item.</param>
        /// <returns>true if item found and clicked, false otherwise.</returns>
        private bool ClickFirst(System.Func<ShopItemDuration, bool> predicate)
        {
            ShopItemDuration item = _shopItems.FirstOrDefault(predicate);
            if (item == null)
            {
                return false;
            }

            item.OnClick();
            return true;
        }

        /// <summary>
        /// Prefers a tile with an action whose model is active, then any tile with an action, then
        /// the first tile; with no tiles nothing is clicked.
        /// </summary>
        private void PreSelectOneItem()
        {
            if (_shopItems.Length == 0)
            {
                return;
            }

            if (ClickFirst(v => v.HasAction() && v.GetModel().isActive))
            {
                return;
            }

            if (ClickFirst(v => v.HasAction()))
            {
                return;
            }

            _shopItems[0].OnClick();
        }
    }
}
