/*
 * Lists the buildings whose construction time an inventory reward can affect and tracks which one
 * is picked. SetData rebuilds the entries through the pool and keeps the previous pick if it is
 * still offered. Otherwise it falls back to the first pooled entry. ItemClicked changes the pick,
 * and GetConsumeArgs sends the picked entry's nextID.
 */
namespace prefabs.inventory {
    using System.Collections.Generic;
    using System.Linq;
    using drataVio.core;
    using drataVio.models;
    using UnityEngine;

    public class SelectionBuilding : MonoBehaviour {

        public GameObject itemContainer;
        public SelectionBuildingEntry itemPrefab;

        private Town.NextEntry _selectedItem;


        public void SetData(IEnumerable<Town.NextEntry> nextEntries) {
            bool currentFound = false;
            using (GOPoolAdder<SelectionBuildingEntry> pool = Pool.Adder(itemPrefab)) {
                foreach (var nextEntry in nextEntries) {
                    pool.AddTo(itemContainer).SetData(this, nextEntry);
                    currentFound |= nextEntry.Equals(_selectedItem);
                }
            }

            if (!currentFound) {
                // First throws on an empty sequence, so SetData needs at least one entry;
                // InventoryItemEntry calls it only after IsUsable found some.
                _selectedItem = Pool.Get(itemPrefab).First().model;
            }

            UpdateSelected();
        }

        void UpdateSelected() {
            foreach (SelectionBuildingEntry item in Pool.Get(itemPrefab)) {
                item.SetSelected(item.model.Equals(_selectedItem));
            }
        }

        public void ItemClicked(SelectionBuildingEntry clickedEntry) {
            // Clicking the already picked entry does nothing.
            if (clickedEntry.model.Equals(_selectedItem)) {
                return;
            }
            _selectedItem = clickedEntry.model;
            UpdateSelected();
        }

        public string GetConsumeArgs() {
            return "" + _selectedItem.nextID;
        }

    }
}
