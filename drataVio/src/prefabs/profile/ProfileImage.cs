/*
 * Draws a user's avatar from the profile's encoded image string and adds the group member badge.
 * It uses the item in the avatar slot to choose male or female part positions before placing the
 * images.
 */
using drataVio.models;
using drataVio.models.profiles;
using prefabs.group;

namespace prefabs.profile
{
    public class ProfileImage : AbstractAvatarImage
    {

        public GroupMemberBadge badge;

        public void SetData(IUserProfile profile)
        {
            var parsedImage = parseAvatarString(profile.image);
            // The avatar-slot entry of the parsed array is an item id; its sex decides which
            // position set is applied.
            var item = Models.con.avatarItems[parsedImage[(int)drataVio.models.types.Slot.avatar]];
            SetAllPositions(item.sex == drataVio.models.types.AvatarItem.Sex.male ? AvatarItemPositions.male : AvatarItemPositions.female);
            SetAllImages(parsedImage);

            SetBadge(badge, profile);
        }
    }
}
