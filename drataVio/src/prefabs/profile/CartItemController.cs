/*
 * Shows one item in the avatar page's cart with its icon and price. When its remove button is
 * clicked it hands its item back to the page controller's DeactivateItem. Init must run first so
 * that the controller is set and the slot starts empty.
 */
using drataVio.core;
using static drataVio.models.Constants;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.profile
{
    public class CartItemController
        : MonoBehaviour
    {
        public Image icon;
        public Text coinValue;
        public Image coinIcon;

        private AvatarPageController _pageController;
        private AvatarItem _item;

        public void Init(AvatarPageController pageController)
        {
            _pageController = pageController;
            _item = null;
        }

        /// <summary>
        /// Returns true only when the shown item changed. Null hides a filled entry, an item whose
        /// id is already shown is ignored, and any other item replaces the current one and shows
        /// the entry.
        /// </summary>
        public bool SetItem(AvatarItem item)
        {
            if (item == null)
            {
                if (_item == null)
                {
                    return false;
                }

                _item = null;
                gameObject.SetActive(false);
                return true;
            }
            else
            {
                if (_item != null && _item.id == item.id)
                {
                    return false;
                }

                _item = item;

                icon.sprite = scene.ResourceHolder.avatarIconsNamed[item.id];

                var price = item.GetUserPrice();
                // A price of 0 or less hides both the coin icon and the amount.
                if (price > 0)
                {
                    coinIcon.SetActive(true);
                    coinValue.SetActive(true);
                    coinValue.text = price.ToString("N0");
                }
                else
                {
                    coinIcon.SetActive(false);
                    coinValue.SetActive(false);
                }

                gameObject.SetActive(true);
                return true;
            }
        }

        public void OnRemoveClick()
        {
            scene.audio.Sound.BUTTON.Play();
            _pageController.DeactivateItem(_item);
        }
    }
}
