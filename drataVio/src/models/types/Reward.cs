/*
 * Describes a reward as a class string, a type string and an amount, and turns that triple into a
 * sprite, localized texts and a formatted amount for display. GetSprite, GetCaption and
 * GetDescription pick lookup tables and i18n keys by clazz. GetFormattedAmount treats an amount of
 * -1 as unknown, which is the value CompensationMoney produces. GetFeedbackText combines the
 * formatted amount and the caption into one localized line.
 */
using drataVio.core;
using drataVio.models;
using scene;
using UnityEngine;

namespace models.types
{
    public sealed class Reward
    {
        public string clazz;
        public string type;
        public int amount;

        public static Reward Exp(int amount)
        {
            return new Reward { clazz = "other", type = "exp", amount = amount };
        }

        /// <summary>
        /// An amount of -1 marks an unknown sum, which GetFormattedAmount shows as "?".
        /// </summary>
        public static Reward CompensationMoney()
        {
            return new Reward { clazz = "resource", type = "money", amount = -1 };
        }

        public Sprite GetSprite()
        {
            switch (clazz)
            {
                case "resource": return ResourceHolder.resourcesNamed[type];
                case "production": return ResourceHolder.productionsNamed[type];
                case "booster": return ResourceHolder.boosterIconsNamed[type];
                case "durationItem": return ResourceHolder.durationIconsNamed[type];
                // Item classes store a numeric ID in type, and ById looks it up.
                case "decoration": return ById(ResourceHolder.decorationIconsNamed);
                case "avatarItem": return ById(ResourceHolder.avatarIconsNamed);
                case "bikeItem": return ById(ResourceHolder.bikeIconsNamed);
                case "other": return ResourceHolder.questRewardsNamed[type];
                // Unlisted classes use clazz itself as the quest reward key and ignore type.
                default: return ResourceHolder.questRewardsNamed[clazz];
            }
        }

        private Sprite ById(ResourceHolder.Bundle<int, Sprite> bundle)
        {
            int id;
            // A non-numeric type such as "abc" gives the empty sprite, while "12" indexes the
            // bundle with 12.
            return int.TryParse(type, out id) ? bundle[id] : ResourceHolder.emptySprite;
        }

        public string GetCaption()
        {
            switch (clazz)
            {
                case "resource": return Models.i18n.Get(type);
                case "units": return Models.i18n.Get("units");
                case "booster": return Models.i18n.Get("booster_" + type + "_title");
                case "durationItem": return Models.i18n.Get("shop_items_duration_title_" + type);
                case "decoration": return Models.i18n.Get("townDecoration_" + type + "_name");
                // The fallback key joins class and type: clazz "avatarItem" with type "7" gives
                // "inventory_avatarItem_7".
                default: return Models.i18n.Get("inventory_" + clazz + "_" + type);
            }
        }

        public string GetDescription()
        {
            switch (clazz)
            {
                case "booster": return Models.i18n.Get("booster_" + type + "_description");
                case "durationItem": return Models.i18n.Get("shop_items_duration_description_" + type);
                // When TryGet returns null, the empty string is returned instead, so this branch
                // never yields null.
                default: return Models.i18n.TryGet("inventory_" + clazz + "_" + type + "_description") ?? string.Empty;
            }
        }

        public string GetClass()
        {
            return Models.i18n.Get("inventory_class_" + clazz);
        }

        // same formats as the animated reward overlay
        public string GetFormattedAmount()
        {
            // This is checked before the class switch, so -1 shows "?" for every class.
            if (amount == -1) { return "?"; }
            switch (clazz)
            {
                case "avatarItem":
                case "bikeItem":
                case "decoration":
                    return string.Empty;
                case "constructionTime":
                    return Utilities.FormatTime((double) amount);
                case "avatarItemChoice":
                case "bikeItemChoice":
                case "booster":
                case "durationItem":
                case "production":
                    // N0 groups digits and drops decimals, so 1234 becomes "1,234 x" in an English
                    // culture.
                    return amount.ToString("N0") + " x";
                case "other":
                    // Exp(50) gives "+ 50", while the elite type shows no number.
                    return type == "elite" ? string.Empty : "+ " + amount.ToString("N0");
                case "resource":
                    return Utilities.ShortNum(amount, false);
                default:
                    return amount.ToString("N0");
            }
        }

        public string GetFeedbackText()
        {
            // Trim drops the leading space when the amount is empty, as for decorations, so only
            // the caption remains.
            return Models.i18n.Get("rewardFeedback.text", "reward", (GetFormattedAmount() + " " + GetCaption()).Trim());
        }

        public override string ToString()
        {
            // Debug form: CompensationMoney() prints "resource.money(-1)".
            return clazz + "." + type + "(" + amount + ")";
        }
    }
}
