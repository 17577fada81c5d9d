/*
 * Creates ShopItemSkin tiles once in Awake for every configured skin except the one of type
 * "default", in descending sort order. While the page is enabled, it updates their state whenever
 * the user changes. Each time the page is enabled it clicks one tile.
 */
using drataVio.core;
using drataVio.models;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class ShopPageSkins : MonoBehaviour
    {
        public ShopItemSkin itemPrefab;
        public LayoutGroup itemContainer;

        private ShopItemSkin[] _shopItems;

        private void Awake()
        {
            // OrderByDescending puts the highest sort value first, so sorts 3, 1, 2 come out as 3,
            // 2, 1.
            _shopItems = Models.con.skinItems.Values
                .Where(e => e.type != "default")
                .OrderByDescending(e => e.sort)
                .Select(v =>
                {
                    return itemContainer.AddInstance(itemPrefab).Init(new SkinItemModel(v));
                })
                .ToArray();
        }

        private void OnEnable()
        {
            ChangeEventSource<User>.Changed += OnUserChanged;
            PreSelectOneItem();
        }

        private void OnDisable()
        {
            ChangeEventSource<User>.Changed -= OnUserChanged;
        }

        /// <summary>
        /// Each tile reads its state from the user model again, so no tile is rebuilt.
        /// </summary>
        private void OnUserChanged()
        {
            foreach (var item in _shopItems)
            {
                item.UpdateState();
            }
        }

        /// <summary>
        /// Performs click on item if it found in the list. Pass predicate to search item in the list of items.
        /// </summary>
        /// <param name="predicate">The predicate to find item.</param>
        /// <returns>true if item found and clicked, false otherwise.</returns>
        private bool ClickFirst(System.Func<ShopItemSkin, bool> predicate)
        {
            ShopItemSkin item = _shopItems.FirstOrDefault(predicate);
            if (item == null)
            {
                return false;
            }

            item.OnClick();
            return true;
        }

        private void PreSelectOneItem()
        {
            if (_shopItems.Length == 0)
            {
                return;
            }

            // HasAction is false only for the active skin, so this picks the first skin that is
            // not active; if every tile is active, the first tile is clicked.
            if (ClickFirst(v => v.HasAction()))
            {
                return;
            }

            _shopItems[0].OnClick();
        }
    }
}
