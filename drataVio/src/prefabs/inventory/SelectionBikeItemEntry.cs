/*
 * One clickable bike icon in the selection list. A click is reported to its controller, which
 * calls SetSelected to give the border the highlight color when picked and black otherwise.
 */
namespace prefabs.inventory {
    using drataVio.models;
    using scene;
    using UnityEngine;
    using UnityEngine.UI;

    public class SelectionBikeItemEntry : MonoBehaviour {
        private static readonly Color selectedColor = new Color32(1, 173, 239, 255);
        private static readonly Color defaultColor = new Color32(0, 0, 0, 255);

        public Constants.BikeItem model { get; private set; }

        public Image icon;
        public Image border;
        
        private SelectionBikeItem _controller;
        
        public void SetData(SelectionBikeItem controller, Constants.BikeItem bike) {
            _controller = controller;
            model = bike;

            icon.sprite = ResourceHolder.bikeIconsNamed[model.id];
            // The border is reset on every SetData, so a reused entry starts unselected until the
            // controller marks it; the icon is looked up by the item id.
            border.color = defaultColor;
        }

        public void OnClick() {
            _controller.ItemClicked(this);
        }

        public void SetSelected(bool selected) {
            border.color = selected ? selectedColor : defaultColor;
        }
    }
}
