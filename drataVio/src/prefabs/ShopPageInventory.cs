/*
 * Lists the user's inventory items and shows a placeholder when there are none, rebuilding
 * whenever the user or town model changes while the page is enabled.
 */
using drataVio.core;
using drataVio.models;
using prefabs.inventory;
using UnityEngine;

namespace prefabs
{
    public class ShopPageInventory : MonoBehaviour
    {
        public InventoryItemEntry itemPrefab;
        public GameObject contentContainer;
        public GameObject noContent;

        private void OnEnable()
        {
            Models.AddListener(Models.Types.user | Models.Types.town, Refresh);
        }

        private void OnDisable()
        {
            Models.RemoveListener(Refresh);
        }

        private void Refresh()
        {
            // An empty inventory hides the list container and returns before any entries are
            // added.
            if (Models.user.inventory.items.Length == 0)
            {
                contentContainer.SetActive(false);
                noContent.SetActive(true);
                return;
            }

            noContent.SetActive(false);
            contentContainer.SetActive(true);

            // One pooled entry per inventory item, in array order.
            using (var adder = Pool.Adder(itemPrefab))
            {
                foreach (var reward in Models.user.inventory.items)
                {
                    adder.AddTo(contentContainer).SetData(reward);
                }
            }
        }
    }
}
