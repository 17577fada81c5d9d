/*
 * Draws a layered avatar from one Image per clothing slot and keeps it in step with an array
 * holding one int per slot. A subclass turns a dot-separated string into values with
 * parseAvatarString, places the layers with SetAllPositions, then feeds the values to SetAllImages
 * and can show a group badge with SetBadge. Both setters remember what they last applied
 * (_prevPositions, _prevValues) and skip unchanged work. The per-id adjustments after a sprite
 * change move layers relative to the last applied positions or reset them to those positions, so
 * positions must be set before images.
 */
using System;
using System.Linq;
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.models.types;
using prefabs.group;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.profile
{
    public abstract class AbstractAvatarImage
        : MonoBehaviour
    {
        public Image avatar;
        public Image tattoo;
        public Image shirt;
        public Image pants;
        public Image logo;
        public Image shades;
        public Image beard;
        public Image hair;
        public Image vest;

        /// <summary>
        /// Starts as the empty set so the first SetAllPositions call with a real set always
        /// applies. ResetHalloweenItemPosition and SetBadge also read it as their base.
        /// </summary>
        private AvatarItemPositions _prevPositions = AvatarItemPositions.empty;
        /// <summary>
        /// Filled with -1 so the first SetAllImages call sees every slot as changed, as long as no
        /// value is -1.
        /// </summary>
        private int[] _prevValues = Enumerable.Repeat(-1, Slot.ALL_SLOTS.Length).ToArray();

        /// <summary>
        /// Each of these is a target position minus the base position, so adding it to a layer
        /// placed at the base lands on the target. Male pants have base (0,-418), which gives
        /// offset (0,32), and (0,-418)+(0,32) = (0,-386). A layer placed from a shifted set such as
        /// logoMale keeps that shift and ends at (16,-386).
        /// </summary>
        private static readonly Vector2 halloweenMalePants = new Vector2(0, -386) - AvatarItemPositions.male.pants;
        private static readonly Vector2 halloweenMaleShirt = new Vector2(0, -125) - AvatarItemPositions.male.shirt;
        private static readonly Vector2 halloweenMaleHair = new Vector2(55, 0) - AvatarItemPositions.male.hair;
        private static readonly Vector2 halloweenFemaleShirt = new Vector2(65, -160) - AvatarItemPositions.female.shirt;

        protected int[] parseAvatarString(string avatarString)
        {
            int[] values;
            try
            {
                // Any failure is rethrown below as an ArgumentException that carries the input.
                // This includes a null string and a non-numeric or empty part, as in "1..2".
                values = avatarString.Split('.').Select(int.Parse).ToArray();
            }
            catch (Exception e)
            {
                throw new ArgumentException("avatarString = " + avatarString + " cannot be parsed - " + e.Message);
            }

            if (values.Length == Slot.ALL_SLOTS.Length)
            {
                return values;
            }

            // A string with one value for every slot except tattoo is also accepted. Each value is
            // copied to the slot's full index via idWithoutTattoo, and tattoo is set to 0, which
            // SetImageOptional treats as hidden.
            if (values.Length == Slot.ALL_SLOTS_WITHOUT_TATTOO.Length)
            {
                var valuesWithTattoo = new int[Slot.ALL_SLOTS.Length];
                foreach (var slot in Slot.ALL_SLOTS_WITHOUT_TATTOO)
                {
                    valuesWithTattoo[slot.id] = values[slot.idWithoutTattoo];
                }
                valuesWithTattoo[Slot.tattoo] = 0;
                return valuesWithTattoo;
            }

            throw new ArgumentException("avatarString = " + avatarString + " has " + values.Length + " components");
        }

        protected void SetAllPositions(AvatarItemPositions positions)
        {
            // This is a reference comparison, since the class defines no equality. The position
            // sets are shared static instances, so passing the same set again does nothing and
            // leaves in place any per-id offsets that SetAllImages applied.
            if (positions == _prevPositions)
            {
                return;
            }

            avatar.rectTransform.anchoredPosition = positions.avatar;
            tattoo.rectTransform.anchoredPosition = positions.tattoo;
            shirt.rectTransform.anchoredPosition = positions.shirt;
            pants.rectTransform.anchoredPosition = positions.pants;
            logo.rectTransform.anchoredPosition = positions.logo;
            shades.rectTransform.anchoredPosition = positions.shades;
            hair.rectTransform.anchoredPosition = positions.hair;
            beard.rectTransform.anchoredPosition = positions.beard;
            vest.rectTransform.anchoredPosition = positions.vest;

            _prevPositions = positions;
        }

        protected void SetAllImages(int[] values)
        {
            // values needs an entry at every slot index. The avatar, shirt and pants slots are
            // required and throw on ids <= 0, while the other layers are hidden by such ids.
            SetImage(avatar, Slot.avatar, values[Slot.avatar], _prevValues[Slot.avatar]);
            SetImage(shirt, Slot.shirt, values[Slot.shirt], _prevValues[Slot.shirt]);
            SetImage(pants, Slot.pants, values[Slot.pants], _prevValues[Slot.pants]);
            SetImageOptional(tattoo, Slot.tattoo, values[Slot.tattoo], _prevValues[Slot.tattoo]);
            SetImageOptional(logo, Slot.logo, values[Slot.logo], _prevValues[Slot.logo]);
            SetImageOptional(shades, Slot.shades, values[Slot.shades], _prevValues[Slot.shades]);
            SetImageOptional(beard, Slot.beard, values[Slot.beard], _prevValues[Slot.beard]);
            SetImageOptional(hair, Slot.hair, values[Slot.hair], _prevValues[Slot.hair]);
            SetImageOptional(vest, Slot.vest, values[Slot.vest], _prevValues[Slot.vest]);
            // Keeps the caller's array itself, not a copy, so changing that array afterwards
            // changes what the next call compares against.
            _prevValues = values;

            // Runs on every call, even when the shirt is unchanged, and overwrites the shirt
            // position for the two id ranges below.
            AdjustLongsleevePosition(values[Slot.shirt]);
        }

        protected void SetBadge(GroupMemberBadge badge, IUserProfile profile)
        {
            // An active vest means the last vest id was above 0. The badge position is read from
            // _prevPositions, so SetAllPositions must have run first; with the empty set the badge
            // sits at (0,0).
            if (vest.gameObject.activeSelf && profile.group != null)
            {
                badge.SetActive(true);
                badge.SetColor(profile.group.image);
                badge.SetRank(profile.groupRank);
                (badge.transform as RectTransform).anchoredPosition = _prevPositions.badge;
            }
            else
            {
                badge.SetActive(false);
            }
        }

        private void SetImage(Image image, Slot slot, int id, int prevId)
        {
            // An unchanged id leaves the sprite, the size and any earlier adjustment as they are.
            if (id == prevId)
            {
                return;
            }

            if (id <= 0)
            {
                throw new ArgumentException("id = " + id + " must be set for image = " + image.name);
            }

            image.sprite = scene.ResourceHolder.avatarItemsNamed[id];
            // Resizes the Image to the new sprite's own pixel size.
            image.SetNativeSize();

            AdjustForHalloween(slot, id);
        }

        private void SetImageOptional(Image image, Slot slot, int id, int prevId)
        {
            if (id == prevId)
            {
                return;
            }

            if (id <= 0)
            {
                image.SetActive(false);
                return;
            }

            image.SetActive(true);
            image.sprite = scene.ResourceHolder.avatarItemsNamed[id];
            image.SetNativeSize();

            // The per-id adjustment is skipped when the slot previously held 0. The first call
            // after creation sees -1 and does adjust.
            if (prevId != 0)
            {
                AdjustForHalloween(slot, id);
            }
        }

        private void AdjustForHalloween(Slot slot, int id)
        {
            // Ids are matched without regard to slot. The offset cases add to the layer's current
            // position, and the 110, 117 and 118 cases also reorder siblings. In Unity UI a later
            // sibling draws over earlier ones, so hair at 5 with shades at 7 puts shades on top of
            // hair.
            switch (id)
            {
                case 107:
                    pants.rectTransform.anchoredPosition += halloweenMalePants;
                    break;
                case 108:
                    shirt.rectTransform.anchoredPosition += halloweenMaleShirt;
                    break;
                case 110:
                    hair.rectTransform.anchoredPosition += halloweenMaleHair;
                    hair.transform.SetSiblingIndex(5);
                    shades.transform.SetSiblingIndex(7);
                    break;
                case 117:
                    shirt.rectTransform.anchoredPosition += halloweenFemaleShirt;
                    shirt.transform.SetSiblingIndex(3);
                    break;
                case 118:
                    hair.transform.SetSiblingIndex(5);
                    shades.transform.SetSiblingIndex(7);
                    break;
                default:
                    ResetHalloweenItemPosition(slot, id);
                    break;
            }
        }

        private void ResetHalloweenItemPosition(Slot slot, int id)
        {
            // Undoes the cases above when a shirt, pants or hair gets an unlisted id. The position
            // returns to the last applied set, and the sibling order returns to shirt 2, hair 7
            // and shades 5. Other slots are left alone.
            if (slot == Slot.shirt)
            {
                shirt.rectTransform.anchoredPosition = _prevPositions.shirt;
                shirt.transform.SetSiblingIndex(2);
            }
            else if (slot == Slot.pants)
            {
                pants.rectTransform.anchoredPosition = _prevPositions.pants;
            }
            else if (slot == Slot.hair)
            {
                hair.rectTransform.anchoredPosition = _prevPositions.hair;
                hair.transform.SetSiblingIndex(7);
                shades.transform.SetSiblingIndex(5);
            }
        }

        private void AdjustLongsleevePosition(int id)
        {
            // Takes the position from the base male or female set rather than from _prevPositions.
            if (id >= 208 && id <= 218)
            {
                shirt.rectTransform.anchoredPosition = AvatarItemPositions.male.longsleeves;
            }
            else if (id >= 228 && id <= 249)
            {
                shirt.rectTransform.anchoredPosition = AvatarItemPositions.female.longsleeves;
            }
        }
    }
}
