/*
 * Static helpers select reward choices from shared game state, while the instance holds the user's
 * rewards. Bike and avatar choices filter config items by slot, pass userID plus the slot's id to
 * Shuffle, keep only awardable items (for avatars, also the user's current sex), and return up to
 * three.
 */
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using Constants = drataVio.models.Constants;
using models.types;

namespace drataVio.models.types
{
    public sealed class Inventory
    {
        public const int UNITS_PER_RANK = 20;

        public Reward[] items;

        /// <summary>
        /// Building entries from the town's next map, earliest dtEnd first.
        /// </summary>
        public static IEnumerable<Town.NextEntry> GetConstructionTimeOptions()
        {
            return Models.town.next.Values
                .Where(e => e.clazz == NextEntry.Clazz.building)
                .OrderBy(v => v.dtEnd);
        }

        public static IEnumerable<Constants.BikeItem> GetBikeItemChoiceOptions(string type)
        {
            Category slot = Category.ByName(type);
            return Models.con.bikeItems.Values.Where(v => v.slot == slot)
                .Shuffle(Models.user.userID + slot.GetHashCode()).Where(v => v.CanBeAwarded()).Take(3);
        }

        public static IEnumerable<Constants.AvatarItem> GetAvatarItemChoiceOptions(string type)
        {
            Slot slot = Slot.ByName(type);
            var sex = Models.user.GetCurrentSex();
            return Models.con.avatarItems.Values.Where(v => v.slot == slot)
                .Shuffle(Models.user.userID + slot.GetHashCode()).Where(v => v.CanBeAwarded() && v.sex == sex).Take(3);
        }

        public Reward GetUnitsItem()
        {
            // First units reward with a positive amount, or null if there is none.
            return items.FirstOrDefault(item => item.clazz == "units" && item.amount > 0);
        }
    }
}
