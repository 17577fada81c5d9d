/*
 * Draws an avatar logo from an encoded avatar string. The parsed slot values pick the avatar item,
 * which sets the logo layout, then the background sprite, the inherited slot images and the frame
 * sprite.
 */
using drataVio.models;
using drataVio.models.types;
using prefabs.profile;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class AvatarLogo : AbstractAvatarImage
    {
        public Image bg;
        public Image frame;

        public void SetData(string valueString)
        {
            int[] slotValue = parseAvatarString(valueString);

            Constants.AvatarItem avatar = Models.con.avatarItems[slotValue[(int)Slot.avatar]];
            // Sex 0 selects the male logo layout, and any other value selects the female one.
            SetAllPositions(avatar.sex == 0 ? AvatarItemPositions.logoMale : AvatarItemPositions.logoFemale);

            bg.sprite = ResourceHolder.avatarBgNamed[slotValue[(int)Slot.bg]];
            SetAllImages(slotValue);
            frame.sprite = ResourceHolder.avatarFrameNamed[slotValue[(int)Slot.frame]];
        }
    }
}
