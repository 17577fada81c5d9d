/*
 * Shows one avatar item tile on the avatar page. Init binds the tile to the page controller and
 * the item and sets its icon. Show and Hide toggle visibility and the bought and active marks, and
 * a click passes the item to the page controller's SelectItem.
 */
using drataVio.core;
using static drataVio.models.Constants;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.profile
{
    public class AvatarItemController
        : MonoBehaviour
    {
        public Image icon;
        public Image border;
        public Image activeIcon;

        private static readonly Color32 boughtColor = new Color32(1, 173, 239, 255);
        private static readonly Color32 defaultColor = new Color32(0, 0, 0, 255);

        private AvatarPageController _pageController;
        private AvatarItem _item;
        private bool _bought;
        private bool _active;

        public void Init(AvatarPageController pageController, AvatarItem item)
        {
            _pageController = pageController;
            _item = item;

            icon.sprite = scene.ResourceHolder.avatarIconsNamed[item.id];
        }

        public void Hide()
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Only differences from the cached flags are applied. Both flags start false, so a first
        /// Show(false, false) leaves the border colour and active icon as the prefab set them.
        /// </summary>
        public void Show(bool bought, bool active)
        {
            if (bought != _bought)
            {
                _bought = bought;
                border.color = _bought ? boughtColor : defaultColor;
            }

            if (active != _active)
            {
                _active = active;
                activeIcon.SetActive(_active);
            }

            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
        }

        public AvatarItem item
        {
            get { return _item; }
        }

        public void OnClick()
        {
            scene.audio.Sound.BUTTON.Play();
            _pageController.SelectItem(_item);
        }
    }
}
