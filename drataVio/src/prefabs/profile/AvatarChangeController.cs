/*
 * Lets the user cycle through every avatar base and switch to one while keeping an outfit of the
 * matching sex. SetData takes the current items per slot, records where the active avatar sits in
 * the list and builds two outfits. The active sex gets the current non-avatar items, and the other
 * sex gets the closest counterparts. The previous and next buttons wrap around the avatar list and
 * refresh the preview on the page controller. The change button sends the chosen avatar and, in
 * the callback given to Run, pushes the new item set to the page controller.
 */
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using static drataVio.models.Constants;
using drataVio.models.types;
using UnityEngine;
using UnityEngine.UI;
using AvatarItem = drataVio.models.Constants.AvatarItem;

namespace prefabs.profile
{
    public class AvatarChangeController
        : MonoBehaviour
    {
        public AvatarPageController controller;
        public Button saveButton;

        private AvatarItem[] _allAvatars;
        private int _currentIndex;
        private Dictionary<Slot, AvatarItem> _maleItems;
        private Dictionary<Slot, AvatarItem> _femaleItems;

        /// <summary>
        /// Avatars are ordered by sex and then by slotID, so stepping through the list passes all
        /// of one sex before the other.
        /// </summary>
        private void Awake()
        {
            _allAvatars = Models.con.avatarItems.Values
                .Where(v => v.slot == Slot.avatar)
                .OrderBy(v => v.sex)
                .ThenBy(v => v.slotID)
                .ToArray();
        }

        public void SetData(
            Dictionary<Slot, AvatarItem> actives)
        {
            var activeAvatar = actives[Slot.avatar];

            if (_allAvatars == null) //can be called before awake
            {
                Awake();
            }
            // This is -1 when the active avatar is not in the list. The next button then moves to
            // index 0, and the previous button wraps to the last entry.
            _currentIndex = System.Array.FindIndex(_allAvatars, v => v.id == activeAvatar.id);

            var itemsOfActiveSex = actives.Where(e => e.Value.slot != Slot.avatar)
                .ToDictionary(e => e.Key, e => e.Value);

            var itemsOfOppositeSex = new Dictionary<Slot, AvatarItem>();
            foreach (var active in itemsOfActiveSex.Values)
            {
                // Slots with no counterpart of the other sex are left out of that outfit.
                var candidate = findAnyCandidate(active);
                if (candidate != null)
                {
                    itemsOfOppositeSex.Add(candidate.slot, candidate);
                }
            }

            if (activeAvatar.sex == drataVio.models.types.AvatarItem.Sex.male)
            {
                _maleItems = itemsOfActiveSex;
                _femaleItems = itemsOfOppositeSex;
            }
            else
            {
                _femaleItems = itemsOfActiveSex;
                _maleItems = itemsOfOppositeSex;
            }
        }

        /// <summary>
        /// Looks for a buyable or bought item of another sex in the same slot. One with the same
        /// slotID is returned at once. Otherwise the first acceptable item in the dictionary's
        /// enumeration order is kept, and null is returned when none qualifies.
        /// </summary>
        private AvatarItem findAnyCandidate(AvatarItem item)
        {
            AvatarItem anyCand = null;
            foreach (var v in Models.con.avatarItems.Values)
            {
                if (v.sex == item.sex)
                {
                    continue;
                }

                if (v.slot != item.slot)
                {
                    continue;
                }
                
                if (!v.IsBuyableOrBought())
                {
                    continue;
                }

                if (v.slotID == item.slotID)
                {
                    return v;
                }

                if (anyCand == null)
                {
                    anyCand = v;
                }
            }

            return anyCand;
        }

        public void OnPreviousAvatarClick()
        {
            scene.audio.Sound.BUTTON.Play();
            --_currentIndex;
            if (_currentIndex < 0)
            {
                _currentIndex = _allAvatars.Length - 1;
            }

            UpdateAvatarPreview();
        }

        public void OnNextAvatarClick()
        {
            scene.audio.Sound.BUTTON.Play();
            ++_currentIndex;
            if (_currentIndex >= _allAvatars.Length)
            {
                _currentIndex = 0;
            }

            UpdateAvatarPreview();
        }

        private void UpdateAvatarPreview()
        {
            var currentAvatar = _allAvatars[_currentIndex];
            // A copy, so adding the avatar entry leaves the stored outfit unchanged and can be
            // repeated on every click.
            var items = new Dictionary<Slot, AvatarItem>(currentAvatar.sex == drataVio.models.types.AvatarItem.Sex.male ? _maleItems : _femaleItems);
            items.Add(Slot.avatar, currentAvatar);

            controller.previewImage.SetData(items);
        }

        public void OnAvatarChangeClick()
        {
            scene.audio.Sound.BUTTON.Play();
            var newAvatar = _allAvatars[_currentIndex];
            new SetAvatarItems(new ActionButton(saveButton), controller.GetOriginalItems(newAvatar), 0)
                .Run(a =>
                    {
                        // Keeps the group's member list in step with the user's new image.
                        if (Models.user.hasGroup)
                        {
                            Models.group.members[Models.user.userID].image = Models.user.image;
                        }
                        var items = new Dictionary<Slot, AvatarItem>(newAvatar.sex == drataVio.models.types.AvatarItem.Sex.male ? _maleItems : _femaleItems);
                        items.Add(Slot.avatar, newAvatar);

                        controller.ChangeAvatar(items);
                    }
                );
        }
    }
}
