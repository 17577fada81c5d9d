/*
 * Lists the bike items an inventory reward can grant and tracks which one is picked. SetData
 * rebuilds the entries through the pool and keeps the previous pick if it is still offered.
 * Otherwise it falls back to the first pooled entry. ItemClicked changes the pick, and
 * GetConsumeArgs turns it into the bike item id for the consume request.
 */
namespace prefabs.inventory {
    using System.Collections.Generic;
    using System.Linq;
    using drataVio.core;
    using drataVio.models;
    using UnityEngine;

    public class SelectionBikeItem : MonoBehaviour {
        public GameObject itemContainer;
        public SelectionBikeItemEntry itemPrefab;

        private Constants.BikeItem _selectedItem;

        public void SetData(IEnumerable<Constants.BikeItem> bikeItems) {
            bool currentFound = false;
            using (GOPoolAdder<SelectionBikeItemEntry> pool = Pool.Adder(itemPrefab)) {
                foreach (var bikeItem in bikeItems) {
                    pool.AddTo(itemContainer).SetData(this, bikeItem);
                    currentFound |= bikeItem.Equals(_selectedItem);
                }
            }

            if (!currentFound) {
                // First throws on an empty sequence, so SetData needs at least one bike item;
                // InventoryItemEntry calls it only after IsUsable found some.
                _selectedItem = Pool.Get(itemPrefab).First().model;
            }

            UpdateSelected();
        }

        void UpdateSelected() {
            foreach (SelectionBikeItemEntry item in Pool.Get(itemPrefab)) {
                item.SetSelected(item.model.Equals(_selectedItem));
            }
        }

        public void ItemClicked(SelectionBikeItemEntry clickedEntry) {
            // Clicking the already picked entry does nothing.
            if (clickedEntry.model.Equals(_selectedItem)) {
                return;
            }
            _selectedItem = clickedEntry.model;
            UpdateSelected();
        }

        public string GetConsumeArgs() {
            return "" + _selectedItem.id;
        }
    }
}
