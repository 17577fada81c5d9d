/*
 * Lists the avatar items an inventory reward can grant and tracks which one is picked. SetData
 * rebuilds the entries through the pool and keeps the previous pick if it is still offered.
 * Otherwise it falls back to the first pooled entry. ItemClicked changes the pick, and
 * GetConsumeArgs turns it into the item id for the consume request.
 */
namespace prefabs.inventory {
    using System.Collections.Generic;
    using System.Linq;
    using drataVio.core;
    using drataVio.models;
    using UnityEngine;

    public class SelectionAvatarItem : MonoBehaviour {

        public GameObject itemContainer;
        public SelectionAvatarItemEntry itemPrefab;

        private Constants.AvatarItem _selectedItem;

        public void SetData(IEnumerable<Constants.AvatarItem> avatarItems) {
            bool currentFound = false;
            using (GOPoolAdder<SelectionAvatarItemEntry> pool = Pool.Adder(itemPrefab)) {
                foreach (var avatarItem in avatarItems) {
                    pool.AddTo(itemContainer).SetData(this, avatarItem);
                    currentFound |= avatarItem.Equals(_selectedItem);
                }
            }

            if (!currentFound) {
                // First throws on an empty sequence, so SetData needs at least one item;
                // InventoryItemEntry calls it only after IsUsable found some.
                _selectedItem = Pool.Get(itemPrefab).First().model;
            }

            UpdateSelected();
        }

        void UpdateSelected() {
            foreach (SelectionAvatarItemEntry item in Pool.Get(itemPrefab)) {
                item.SetSelected(item.model.Equals(_selectedItem));
            }
        }

        public void ItemClicked(SelectionAvatarItemEntry clickedEntry) {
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
