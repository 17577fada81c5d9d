/*
 * One clickable avatar icon in the selection list. A click is reported to its controller, which
 * calls SetSelected to give the border the highlight color when picked and black otherwise.
 */
namespace prefabs.inventory {
    using drataVio.models;
    using scene;
    using UnityEngine;
    using UnityEngine.UI;

    public class SelectionAvatarItemEntry : MonoBehaviour {

        private static readonly Color selectedColor = new Color32(1, 173, 239, 255);
        private static readonly Color defaultColor = new Color32(0, 0, 0, 255);

        public Constants.AvatarItem model { get; private set; }

        public Image icon;
        public Image border;

        private SelectionAvatarItem _controller;

        public void SetData(SelectionAvatarItem controller, Constants.AvatarItem avatarItem) {
            _controller = controller;
            model = avatarItem;

            // The icon is looked up by the item id. The border color is left unchanged here, so it
            // depends on the controller's SetSelected call that follows.
            icon.sprite = ResourceHolder.avatarIconsNamed[model.id];
        }

        public void OnClick() {
            _controller.ItemClicked(this);
        }

        public void SetSelected(bool selected) {
            border.color = selected ? selectedColor : defaultColor;
        }
    }
}
