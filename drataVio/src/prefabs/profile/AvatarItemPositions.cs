/*
 * Holds fixed anchored positions for each avatar layer, relative to the avatar base at (0,0), in a
 * male set, a female set and two logo sets. The constructor is private, so these static sets and
 * the copies made by Add are the only instances. AbstractAvatarImage compares them by reference to
 * skip reapplying the same set.
 */
using UnityEngine;

namespace prefabs.profile
{
    public class AvatarItemPositions
    {
        public static readonly AvatarItemPositions male = new AvatarItemPositions
        {
            //#avatar = 0,0
            tattoo = new Vector2(0, -116),
            shirt = new Vector2(25, -148),
            longsleeves = new Vector2(0, -141),
            pants = new Vector2(0, -418),
            logo = new Vector2(78, -187),
            shades = new Vector2(116, -66),
            hair = new Vector2(103, 0),
            beard = new Vector2(115, -78),
            vest = new Vector2(52, -129),
            badge = new Vector2(-67, 56)
        };

        public static readonly AvatarItemPositions female = new AvatarItemPositions
        {
            //#avatar = 0,0
            tattoo = new Vector2(35, -155),
            shirt = new Vector2(89, -162),
            longsleeves = new Vector2(37, -146),
            pants = new Vector2(0, -374),
            logo = new Vector2(92, -202),
            shades = new Vector2(125, -64),
            hair = new Vector2(89, 0),
            beard = new Vector2(115, -78),
            vest = new Vector2(75, -121),
            badge = new Vector2(-56, 35)
        };

        /// <summary>
        /// Every field of the male set shifted right by 16, so shirt (25,-148) becomes (41,-148).
        /// logoFemale is the female instance itself, so switching between the two counts as no
        /// change.
        /// </summary>
        public static readonly AvatarItemPositions logoMale = male.Add(new Vector2(16, 0));
        public static readonly AvatarItemPositions logoFemale = female;

        /// <summary>
        /// All fields are zero. Used as a starting value that differs by reference from every real
        /// set.
        /// </summary>
        public static readonly AvatarItemPositions empty = new AvatarItemPositions();

        public Vector2 avatar;
        public Vector2 tattoo;
        public Vector2 shirt;
        public Vector2 longsleeves;
        public Vector2 pants;
        public Vector2 logo;
        public Vector2 shades;
        public Vector2 hair;
        public Vector2 beard;
        public Vector2 vest;
        public Vector2 badge;

        private AvatarItemPositions()
        {
        }

        private AvatarItemPositions Add(Vector2 offset)
        {
            return new AvatarItemPositions
            {
                avatar = avatar + offset,
                tattoo = tattoo + offset,
                shirt = shirt + offset,
                pants = pants + offset,
                logo = logo + offset,
                shades = shades + offset,
                hair = hair + offset,
                beard = beard + offset,
                vest = vest + offset,
                badge = badge + offset
            };
        }
    }
}
