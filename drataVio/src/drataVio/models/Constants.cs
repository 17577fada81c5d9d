/*
 * Holds the game's configuration tables (buildings, units, achievements, quests, shop and cosmetic
 * items, payment products, sector ID ranges) plus the Game tuning block, and caches them in a
 * per-version file. TryReadFromFile loads that file, or returns an empty instance when nothing
 * loads, and SaveToFile writes it. Members marked JsonIgnore are derived and not stored.
 * OnDeserialized rebuilds battleUnits and defenseUnits from units, so those arrays exist only on
 * instances that went through deserialization. Nested types look up sprites by name in
 * ResourceHolder and texts in Models.i18n, and some read live player state through Models.user,
 * Models.town and Models.con.
 */
using Newtonsoft.Json;
using scene;
using models.types;
using models.components;
using drataVio.core;
using drataVio.models.types;
using drataVio.models.profiles;
using System;
using System.Linq;
using System.Collections.Generic;
using drataVio.models.farm;
using drataVio.models.territory;

namespace drataVio.models
{
    public sealed class Constants : ChangeEventSource<Constants>
    {
        public override Models.Types type { get { return Models.Types.con; } }

        /// <summary>
        /// The app version is part of the file name, so each version reads and writes its own
        /// cache; for example a version "1.2" gives "constants-1.2.data". The wildcard pattern
        /// below matches the cache file of every version and is passed to SaveOne along with the
        /// current name.
        /// </summary>
        static readonly string SERIALIZATION_FILE = "constants-" + App.APP_VERSION + ".data";
        static readonly string ALL_SERIALIZATION_FILES = "constants*.data";

        public Game game;
        public Dictionary<string, Building> buildings;
        public Dictionary<string, Unit> units;
        public Dictionary<int, Achievement> achievements;
        public Dictionary<int, Quest> quests;
        public Reward[] dailyRewards;
        public int[] ranks;
        public Dictionary<string, SkinItem> skinItems;
        public Dictionary<string, BoosterItem> boosterItems;
        public Dictionary<string, PremiumItem> premiumItems;
        public Dictionary<string, DurationItem> durationItems;
        public UnitPosition[] battlePositions;
        public UnitPosition[] defensePositions;
        public Dictionary<string, TradeWare> tradeWares;
        public Dictionary<int, Outpost> outposts;
        public Dictionary<int, AvatarItem> avatarItems;
        public Dictionary<int, BikeItem> bikeItems;
        public Dictionary<int, TownDecoration> townDecorations;
        public Dictionary<int, Reward[]> townMapLoot;
        public int[] challengeRanks;
        public int[][] challengeUnits;
        public int[] challengeRankPoints;
        public Reward[][] challengeAwards;
        public PaymentItem[] paymentItems;

        [JsonIgnore]
        public ResourceHolder.Bundle<Category, UnityEngine.Sprite> emptyBikeItems
        {
            get
            {
                if (_emptyBikeItems == null)
                {
                    // Maps each slot to the sprite of that slot's empty-quality bike item, looked
                    // up by item id. ToDictionary throws if two empty items share a slot, and
                    // bikeItems must already be loaded.
                    Dictionary<Category, UnityEngine.Sprite> dict = bikeItems.Values.Where(v => v.quality == types.BikeItem.Quality.empty).ToDictionary(v => v.slot, v => ResourceHolder.bikeItemsNamed[v.id]);
                    // The two decal slots get the empty sprite added here. Add throws if the data
                    // already holds an empty item for either slot.
                    dict.Add(Category.decalFrame, ResourceHolder.emptySprite);
                    dict.Add(Category.decalTank, ResourceHolder.emptySprite);

                    // Built once on first read and cached, so later changes to bikeItems are not
                    // reflected until a new Constants instance is used.
                    _emptyBikeItems = new ResourceHolder.Bundle<Category, UnityEngine.Sprite>(dict, ResourceHolder.emptySprite);
                }
                return _emptyBikeItems;
            }
        }
        private ResourceHolder.Bundle<Category, UnityEngine.Sprite> _emptyBikeItems;

        /// <summary>
        /// Read-only view of a static map from each attacking unit type to its defending
        /// counterpart.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, string> battleUnit2defenseUnit
        {
            get { return _battleUnit2defenseUnit; }
        }


        /// <summary>
        /// Inverse of battleUnit2defenseUnit. The two static maps are kept by hand, so a new pair
        /// has to be added to both maps and to both type arrays.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, string> defenseUnit2battleUnit
        {
            get { return _defenseUnit2battleUnit; }
        }

        /// <summary>
        /// Index i of this array pairs with index i of _defenseUnits (trooper with trooper2, recon
        /// with sniper). OnDeserialized keeps this order when it builds battleUnits and
        /// defenseUnits.
        /// </summary>
        private static readonly string[] _battleUnits = { "trooper", "engineer", "support", "assault", "recon", "specops" };
        private static readonly string[] _defenseUnits = { "trooper2", "gunner", "support2", "assault2", "sniper", "response" };

        private static readonly Dictionary<string, string> _battleUnit2defenseUnit = new Dictionary<string, string> {
            { "trooper", "trooper2" },
            { "engineer", "gunner" },
            { "support", "support2" },
            { "assault", "assault2" },
            { "recon", "sniper" },
            { "specops", "response" },
        };
        private static readonly Dictionary<string, string> _defenseUnit2battleUnit = new Dictionary<string, string> {
            { "trooper2", "trooper" },
            { "gunner", "engineer" },
            { "support2", "support" },
            { "assault2", "assault" },
            { "sniper", "recon" },
            { "response", "specops" },
        };

        /// <summary>
        /// Neither array is stored; both are rebuilt in OnDeserialized and can only be set from
        /// inside this class.
        /// </summary>
        [field: NonSerialized]
        [JsonIgnore]
        public Unit[] battleUnits { get; private set; }
        [field: NonSerialized]
        [JsonIgnore]
        public Unit[] defenseUnits { get; private set; }

        [JsonIgnore]
        public UnityEngine.Sprite[] groupMemberStatusIcons
        {
            get
            {
                if (_groupMemberStatusIcons == null)
                {
                    // Icons in fixed order: index 0 online, 1 offline, 2 applicant. All three
                    // names are looked up on first access and then cached.
                    _groupMemberStatusIcons = new UnityEngine.Sprite[]
                    {
                        ResourceHolder.groupMemberStatusNamed["online"],
                        ResourceHolder.groupMemberStatusNamed["offline"],
                        ResourceHolder.groupMemberStatusNamed["applicant"]
                    };
                }
                return _groupMemberStatusIcons;
            }
        }
        UnityEngine.Sprite[] _groupMemberStatusIcons;

        /// <summary>
        /// Request timing thresholds in seconds. These are public fields, so the loaded data can
        /// replace the defaults of 5 and 30.
        /// </summary>
        public int requestSlowSeconds = 5;
        public int requestTimeoutSeconds = 30;

        /// <summary>
        /// Game-wide tuning values: coin costs, coin payouts by hall-of-fame and happening
        /// placement (first, second, third, top ten), group war timing, skill caps, speed factors,
        /// store identifiers, ad settings and named URLs.
        /// </summary>
        [Serializable]
        public sealed class Game
        {

            public int gameID;

            public int sectorChangeCoins;
            public int duelChangeCoins;
            public int nextJobCoins;

            public int hofGroupsCoinsFirst;
            public int hofGroupsCoinsSecond;
            public int hofGroupsCoinsThird;
            public int hofGroupsCoinsTopTen;
            public int hofUsersCoinsFirst;
            public int hofUsersCoinsSecond;
            public int hofUsersCoinsThird;
            public int hofUsersCoinsTopTen;

            public int happeningCoinsFirst;
            public int happeningCoinsSecond;
            public int happeningCoinsThird;
            public int happeningCoinsTopTen;
            public int groupHappeningCoinsFirst;
            public int groupHappeningCoinsSecond;
            public int groupHappeningCoinsThird;
            public int groupHappeningCoinsTopTen;

            public int groupWarMaxDuration;
            public int groupWarMaxPoints;
            public int groupWarTickSeconds;
            public int revengeSeconds;

            public int resetAllTrainingCoins;
            public int resetUnitTrainingCoins;

            public int maxSkillPower;
            public int maxSkillHealth;
            public int maxSkillMedEvac;

            public double transportSpeedFactor;
            public double salesBoostFactor;

            /// <summary>
            /// The defaults (info level and an empty filter array) keep these values usable when
            /// the data leaves them out.
            /// </summary>
            public Log.LogLevel maxLogLevel = Log.LogLevel.info;

            public string[] logFilters = new string[0];

            public string androidAppStore;
            public string iosAppStore;
            public string wpAppStore;

            public int videoRewardConstructionTime;
            public int videoRewardCoins;

            public Dictionary<string, string> urls;
            public global::core.ads.VideoReward.VideoRewardProvider videoRewardProvider;

            /// <summary>
            /// A missing key logs an error and returns string.Empty rather than throwing. urls
            /// itself must be non-null.
            /// </summary>
            public string TryGetUrl(string key)
            {
                string url;
                if (!urls.TryGetValue(key, out url))
                {
                    UnityEngine.Debug.LogError("couldn't find key '" + key + "'");
                    return string.Empty;
                }
                return url;
            }

            /// <summary>
            /// Ad preloader settings, with defaults used when the data does not supply them.
            /// </summary>
            public int adPreloaderBaseWaitTime = 5;
            public int adPreloaderErrorMaxTime = 600;
            public int adPreloaderErrorMaxCount = 10;
        }

        /// <summary>
        /// clazz and resource default to empty strings, which steers primaryEffectIcon and
        /// secondaryEffectIcon to the empty sprite or the default branch when the data leaves them
        /// out.
        /// </summary>
        [Serializable]
        public sealed class Building
        {
            public string type;
            public string clazz = "";
            public string resource = "";
            public int maxLevel;

            [JsonIgnore]
            public UnityEngine.Sprite image
            {
                get
                {
                    return ResourceHolder.buildingsNamed[type];
                }
            }

            [JsonIgnore]
            public UnityEngine.Sprite icon
            {
                get
                {
                    return ResourceHolder.buildingIconsNamed[type];
                }
            }

            /// <summary>
            /// With no resource the empty sprite is returned. Production buildings show the
            /// resource icon, storage buildings the resource's depot icon, and any other class an
            /// icon keyed by the building type. For example, clazz "storage" with resource "arms"
            /// looks up "armsDepot".
            /// </summary>
            [JsonIgnore]
            public UnityEngine.Sprite primaryEffectIcon
            {
                get
                {
                    if (string.IsNullOrEmpty(resource)) { return ResourceHolder.emptySprite; }
                    switch (clazz)
                    {
                        case "production": { return ResourceHolder.resourcesNamed[resource]; }
                        case "storage": { return ResourceHolder.resourcesNamed[resource + "Depot"]; }
                        default: { return ResourceHolder.resourcesNamed[type]; }
                    }
                }
            }

            /// <summary>
            /// Only production buildings have a second icon, the depot of their resource.
            /// Production "arms" gives "arms" as primary and "armsDepot" as secondary; every other
            /// case gets the empty sprite.
            /// </summary>
            [JsonIgnore]
            public UnityEngine.Sprite secondaryEffectIcon
            {
                get
                {
                    if (string.IsNullOrEmpty(resource)) { return ResourceHolder.emptySprite; }
                    switch (clazz)
                    {
                        case "production": { return ResourceHolder.resourcesNamed[resource + "Depot"]; }
                    }
                    return ResourceHolder.emptySprite;
                }
            }
        }


        /// <summary>
        /// Unit definition: type key, main-building level needed, build duration, health, costs and
        /// a power table keyed by string.
        /// </summary>
        [Serializable]
        public sealed class Unit
        {
            [JsonIgnore]
            public UnityEngine.Sprite typeIcon
            {
                get
                {
                    return ResourceHolder.unitIconsNamed[type];
                }
            }

            public string type;
            public string clazz;
            public int mainLevel;
            public int duration;
            public int health;
            public Ware costs;
            public Dictionary<string, int> power;

            public UnityEngine.Sprite GetSkinnedImage(SkinItem skin)
            {
                return ResourceHolder.unitsNamed[type];
            }

            /// <summary>
            /// A unit is unlocked once the town's "main" building has reached mainLevel. That
            /// building must exist in Models.town.buildings.
            /// </summary>
            public bool IsUnlocked()
            {
                return Models.town.buildings["main"].level >= mainLevel;
            }

            public string GetTitle()
            {
                return Models.i18n.Get("units_" + type + "_name");
            }

            /// <summary>
            /// Without the "timeUnits" premium item the base duration is returned. With it, the
            /// "time.units" effect is read as a percentage change: a duration of 100 with an effect
            /// of -20 gives 100 * (1 - 0.2) = 80.
            /// </summary>
            public double GetDuration()
            {
                if (!Models.user.premiumItems.ContainsKey("timeUnits")) { return duration; }
                else { return duration * (1f + 0.01 * Models.con.premiumItems["timeUnits"].effects["time.units"]); }
            }
        }

        /// <summary>
        /// stages holds the threshold for each stage, and scores and coinRewards hold per-stage
        /// values at the same indices. maxStage is the length of stages, so the other two arrays
        /// need at least that many entries.
        /// </summary>
        [Serializable]
        public sealed class Achievement
        {
            public int acvID;
            public string clazz;
            public string category;
            public string type;
            public string subtype;
            public int[] stages;
            public int[] scores;
            public int[] coinRewards;

            [JsonIgnore]
            public int maxStage { get { return stages.Length; } }

            public string GetTitle(int stage)
            {
                string text = Models.i18n.Get("acv_" + acvID + "_title");
                // For example, stage 2 of a three-stage achievement gives "Title (2)", while a
                // one-stage achievement never gets a suffix.
                if (stage >= 1 && maxStage >= 2) { text += " (" + stage + ")"; } // print level number if there is more than 1
                return text;
            }

            public string GetDescription(int stage)
            {
                string cid = "acv_" + acvID + "_text";
                // GetRequired(stage - 1) yields the threshold of this stage. With stages {10, 50,
                // 100}, GetDescription(2) calls GetRequired(1), which returns 50, shown as "50".
                int req = GetRequired(stage - 1); string reqText = req.ToString("N0");
                // First tries a key specific to the raw threshold, such as "acv_7_text_50", and
                // falls back to the general key when TryGet yields null. Both put the formatted
                // number in for stageNum.
                return Models.i18n.TryGet(cid + "_" + req, "stageNum", reqText) ?? Models.i18n.Get(cid, "stageNum", reqText);
            }

            /// <summary>
            /// Stages 1 to maxStage map to index stage - 1. Higher stages clamp to the last entry,
            /// and stage 0 or below earns nothing. With rewards {5, 10, 20}, stage 3 and stage 7
            /// both give 20.
            /// </summary>
            public int GetReward(int stage)
            {
                if (stage <= 0) { return 0; }
                else if (stage >= maxStage) { return coinRewards[maxStage - 1]; }
                else { return coinRewards[stage - 1]; }
            }

            /// <summary>
            /// Same clamping as GetReward, applied to scores.
            /// </summary>
            public int GetScore(int stage)
            {
                if (stage <= 0) { return 0; }
                else if (stage >= maxStage) { return scores[maxStage - 1]; }
                else { return scores[stage - 1]; }
            }

            /// <summary>
            /// Index is the number of completed stages, so the result is the next threshold,
            /// clamped at both ends. With stages {10, 50, 100}, 0 gives 10, 1 gives 50, and 3 or
            /// more give 100.
            /// </summary>
            public int GetRequired(int stage)
            {
                if (stage <= 0) { return stages[0]; }
                else if (stage >= maxStage) { return stages[maxStage - 1]; }
                else { return stages[stage]; }
            }

            public string GetScoreText(int stage)
            {
                var points = GetScore(stage);
                // The singular text is used only when the score is exactly 1; 0 and every other
                // number take the plural.
                return points.ToString("N0") + " " + (points == 1 ? Models.i18n.Get("acv.points.sg") : Models.i18n.Get("acv.points.pl"));
            }

            public UnityEngine.Sprite GetIcon()
            {
                return ResourceHolder.achievementsNamed[acvID];
            }
        }

        [Serializable]
        public sealed class Quest
        {
            public int questID;
            public int iconID;
            public bool isDaily;
            public int trackSort;
            public Reward reward;

            public string GetTitle()
            {
                return Models.i18n.Get("quest." + questID);
            }

            /// <summary>
            /// The icon is looked up by iconID, not questID, so several quests can share one icon.
            /// </summary>
            public UnityEngine.Sprite GetIcon()
            {
                return ResourceHolder.questsNamed[iconID];
            }
        }

        public sealed class SkinItem
        {
            [JsonIgnore]
            public UnityEngine.Sprite image
            {
                get
                {
                    return ResourceHolder.skinImagesNamed[type];
                }
            }

            [JsonIgnore]
            public UnityEngine.Sprite icon
            {
                get
                {
                    return ResourceHolder.skinIconsNamed[type];
                }
            }

            public string type;
            public int coin;

            public Dictionary<string, double> effects;
            /// <summary>
            /// Not stored in the data; it can only be set from inside this assembly.
            /// </summary>
            [JsonIgnore]
            public Dictionary<string, UnityEngine.Sprite> effectIcons { get; internal set; }

            public int sort;
        }

        public sealed class BoosterItem
        {
            [JsonIgnore]
            public UnityEngine.Sprite icon
            {
                get
                {
                    return ResourceHolder.boosterIconsNamed[type];
                }
            }

            public string type;
            public int charges;
            public int coin;

            public Dictionary<string, double> effects;

            [JsonIgnore]
            public string title
            {
                get
                {
                    return Models.i18n.Get("booster_" + type + "_title");
                }
            }

            [JsonIgnore]
            public string description
            {
                get
                {
                    return Models.i18n.Get("booster_" + type + "_description");
                }
            }

        }

        public sealed class PremiumItem
        {
            [JsonIgnore]
            public UnityEngine.Sprite icon
            {
                get
                {
                    return ResourceHolder.premiumIconsNamed[type];
                }
            }

            public string type;
            public int coin;

            public Dictionary<string, double> effects;

            public int sort;
        }

        public sealed class DurationItem
        {
            [JsonIgnore]
            public UnityEngine.Sprite icon
            {
                get
                {
                    return ResourceHolder.durationIconsNamed[type];
                }
            }

            public string type;
            public int duration;
            public int coin;
            public int sort;
        }

        public sealed class UnitPosition
        {
            public int position;
            public double effectValue;
        }

        public sealed class TradeWare
        {
            public int risk;
            public int revenue;
            public double average;
        }

        public class Outpost
        {
            public int outpostID;
            public string name;
            public int duration;
            public int speed;

            /// <summary>
            /// StringDictionary keys are case-insensitive. These tables turn a ware type into the
            /// matching building type, for example "arms" into "armsProduction", "armsDepot" or
            /// "armsTransport".
            /// </summary>
            public static readonly System.Collections.Specialized.StringDictionary WARETYPE_TO_PRODUCTION = new System.Collections.Specialized.StringDictionary() {
                { "arms", "armsProduction" },
                { "car", "carProduction" },
                { "cig", "cigProduction" },
                { "tech", "techProduction" },
            };

            public static readonly System.Collections.Specialized.StringDictionary WARETYPE_TO_DEPOT = new System.Collections.Specialized.StringDictionary() {
                { "arms", "armsDepot" },
                { "car", "carDepot" },
                { "cig", "cigDepot" },
                { "tech", "techDepot" },
            };

            public static readonly System.Collections.Specialized.StringDictionary WARETYPE_TO_TRANSPORT = new System.Collections.Specialized.StringDictionary() {
                { "arms", "armsTransport" },
                { "car", "carTransport" },
                { "cig", "cigTransport" },
                { "tech", "techTransport" },
            };

            /// <summary>
            /// Shop names and ware types are currently the same four strings, so this table and
            /// SHOP_TO_WARETYPE map each key to itself.
            /// </summary>
            public static readonly System.Collections.Specialized.StringDictionary WARETYPE_TO_SHOP = new System.Collections.Specialized.StringDictionary() {
                { "arms", "arms" },
                { "car", "car" },
                { "cig", "cig" },
                { "tech", "tech" },
            };

            public static readonly System.Collections.Specialized.StringDictionary SHOP_TO_WARETYPE = new System.Collections.Specialized.StringDictionary() {
                { "arms", "arms" },
                { "car", "car" },
                { "cig", "cig" },
                { "tech", "tech" },
            };
        }

        public class AvatarItem
        {
            public int id;
            public types.AvatarItem.Sex sex;
            public Slot slot;
            public int slotID;
            public string name;
            public int price;
            /// <summary>
            /// A null bound leaves that side of the sale window open.
            /// </summary>
            public DateTime? dtStart; // optional
            public DateTime? dtEnd; // optional

            /// <summary>
            /// Checks if two items are equal.
            /// </summary>
            public bool Equals(AvatarItem item)
            {
                return null != item && id == item.id;
            }

            public override string ToString()
            {
                // Joins the enum names of sex and slot with slotID, separated by dots.
                return sex + "." + slot + "." + slotID;
            }

            /// <summary>
            /// Owning the item overrides every other check. A price of -1 marks items that are
            /// never for sale, and an optional date window is checked against server time.
            /// </summary>
            public bool IsBuyableOrBought()
            {
                if (Models.user.avatarItems.ContainsKey(this.id)) { return true; }
                if (price == -1) { return false; }
                if (dtStart != null && App.ServerNow < dtStart) { return false; }
                if (dtEnd != null && App.ServerNow > dtEnd) { return false; }
                return true;
            }

            /// <summary>
            /// Only unowned items that have a price and no date bound at all can be awarded, so
            /// time-limited items are never awarded.
            /// </summary>
            public bool CanBeAwarded()
            {
                if (Models.user.avatarItems.ContainsKey(this.id)) { return false; }
                if (price == -1) { return false; }
                if (dtStart != null) { return false; }
                if (dtEnd != null) { return false; }
                return true;
            }

            /// <summary>
            /// Owned items cost nothing. Shirt and hair items without dates are free until the user
            /// owns three items in that slot; each owned id must exist in Models.con.avatarItems.
            /// With two owned hair items a third is free, and with three owned the fourth costs
            /// price. Time-limited shirt and hair items, and every other slot, cost price.
            /// </summary>
            public int GetUserPrice()
            {
                if (Models.user.avatarItems.ContainsKey(this.id)) { return 0; }
                else
                {
                    if (slot == Slot.shirt || slot == Slot.hair)
                    {
                        if (dtStart != null || dtEnd != null) { return price; }
                        int itemCount = 0;
                        foreach (var i in Models.user.avatarItems.Keys)
                        {
                            itemCount += (Models.con.avatarItems[i].slot == slot) ? 1 : 0;
                            if (itemCount > 2) { return price; }
                        }
                        return 0;
                    }
                    return price;
                }
            }
        }

        public class BikeItem
        {
            public int id;
            public Category slot;
            public int slotID;
            /// <summary>
            /// Defaults to normal quality and enabled when the data leaves these out.
            /// </summary>
            public types.BikeItem.Quality quality = types.BikeItem.Quality.normal;
            public int price;
            public DateTime? dtStart; // optional
            public DateTime? dtEnd; // optional
            public bool enabled = true;

            /// <summary>
            /// Checks if two items are equal.
            /// </summary>
            public bool Equals(BikeItem item)
            {
                return null != item && id == item.id;
            }

            public override string ToString()
            {
                return slot + "." + quality + "." + slotID;
            }

            /// <summary>
            /// Owned items count as available even when disabled. Otherwise disabled or
            /// empty-quality items are never offered, and the optional date window must contain
            /// server time.
            /// </summary>
            public bool IsBuyableOrBought()
            {
                if (Models.user.bikeItems.ContainsKey(this.id)) { return true; }
                if (!enabled) { return false; }
                if (quality == types.BikeItem.Quality.empty) { return false; }
                if (dtStart != null && App.ServerNow < dtStart) { return false; }
                if (dtEnd != null && App.ServerNow > dtEnd) { return false; }
                return true;
            }

            /// <summary>
            /// Unlike avatar items, dates are not checked here. Owned, disabled, empty and special
            /// items are excluded.
            /// </summary>
            public bool CanBeAwarded()
            {
                if (Models.user.bikeItems.ContainsKey(this.id)) { return false; }
                if (!enabled) { return false; }
                if (quality == types.BikeItem.Quality.empty || quality == types.BikeItem.Quality.special) { return false; }
                return true;
            }

            public int GetUserPrice()
            {
                if (Models.user.bikeItems.ContainsKey(this.id)) { return 0; }
                else { return price; }
            }
        }

        public class TownDecoration
        {
            public int id;
            public int position;
            public string currency;
            public int price;
            public Dictionary<string, int> wares;

            public string GetName()
            {
                return Models.i18n.Get("townDecoration_" + id + "_name");
            }
        }

        public class PaymentItem
        {
            public string productID;
            public double price;
            public Dictionary<string, string> prices; // currency => formatted price

            /// <summary>
            /// An unknown currency falls back to the "USD" entry, and a KeyNotFoundException is
            /// thrown if that entry is missing too. For example, a request for "EUR" when only
            /// "USD" is present returns the USD string.
            /// </summary>
            public string GetPriceByCurrency(string currency)
            {
                string formatted;
                if (!prices.TryGetValue(currency, out formatted)) { return prices["USD"]; }
                return formatted;
            }
        }

        /// <summary>
        /// Sector ID ranges, all inclusive: town 0–9, group war 200–209, boss events 300–302, duel
        /// 500, revenge 501, transport 600–699, outposts 700–799 and challenges from 1000 upward.
        /// IDs in the gaps, such as 10–199, match none of these checks.
        /// </summary>
        public static class Sector
        {
            public const int TOWN_SECTOR_START_ID = 0;
            public const int TOWN_SECTOR_END_ID = 9;
            public const int GROUPWAR_SECTOR_START_ID = 200;
            public const int GROUPWAR_SECTOR_END_ID = 209;
            public const int HALLOWEEN_BOSS_SECTOR_ID = 300;
            public const int XMAS_BOSS_SECTOR_ID = 301;
            public const int EASTER_BOSS_SECTOR_ID = 302;
            public const int DUEL_SECTOR_ID = 500;
            public const int REVENGE_SECTOR_ID = 501;
            public const int TRANSPORT_SECTOR_START_ID = 600;
            public const int TRANSPORT_SECTOR_END_ID = 699;
            public const int OUTPOST_SECTOR_START_ID = 700;
            public const int OUTPOST_SECTOR_END_ID = 799;
            public const int CHALLENGE_SECTOR_START_ID = 1000;

            public static bool IsChallenge(int sectorID)
            {
                // Open-ended upward: 1000 and 50000 both count as challenge sectors.
                return sectorID >= Sector.CHALLENGE_SECTOR_START_ID;
            }

            public static bool IsGroupWar(int sectorID)
            {
                return sectorID >= Sector.GROUPWAR_SECTOR_START_ID && sectorID <= Sector.GROUPWAR_SECTOR_END_ID;
            }

            public static bool IsRevenge(int sectorID)
            {
                return sectorID == Sector.REVENGE_SECTOR_ID;
            }

            public static bool IsDuel(int sectorID)
            {
                return sectorID == Sector.DUEL_SECTOR_ID;
            }

            public static bool IsTown(int sectorID)
            {
                return sectorID >= Sector.TOWN_SECTOR_START_ID && sectorID <= Sector.TOWN_SECTOR_END_ID;
            }

            public static bool IsTransport(int sectorID)
            {
                return sectorID >= Sector.TRANSPORT_SECTOR_START_ID && sectorID <= Sector.TRANSPORT_SECTOR_END_ID;
            }

            public static bool IsOutpost(int sectorID)
            {
                return sectorID >= Sector.OUTPOST_SECTOR_START_ID && sectorID <= Sector.OUTPOST_SECTOR_END_ID;
            }

            public static bool IsHalloweenBoss(int sectorID)
            {
                return sectorID == Sector.HALLOWEEN_BOSS_SECTOR_ID;
            }

            public static bool IsXmasBoss(int sectorID)
            {
                return sectorID == Sector.XMAS_BOSS_SECTOR_ID;
            }

            public static bool IsEasterBoss(int sectorID)
            {
                return sectorID == Sector.EASTER_BOSS_SECTOR_ID;
            }
        }

        /// <summary>
        /// When nothing loads, a new empty instance is returned. Its tables are null, and
        /// OnDeserialized has not run, so battleUnits and defenseUnits are null as well.
        /// </summary>
        public static Constants TryReadFromFile()
        {
            Constants constants = new FileSerializer<Constants>().Load(SERIALIZATION_FILE);
            if (constants == null) { return new Constants(); }
            UnityEngine.Debug.Log("loaded constants at version " + constants.version);
            return constants;
        }

        /// <summary>
        /// Writes under the current version's name and passes the wildcard that matches the files
        /// of every version.
        /// </summary>
        public void SaveToFile()
        {
            new FileSerializer<Constants>().SaveOne(SERIALIZATION_FILE, ALL_SERIALIZATION_FILES, this);
        }

        public UnityEngine.Sprite GetRankSprite(int rank)
        {
            return ResourceHolder.ranksNamed[rank];
        }

        /// <summary>
        /// The join keeps the order of the type-name arrays and leaves out names with no matching
        /// entry in units, which shifts the indices that pair battle and defense units. units must
        /// be non-null here, or the query throws.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        void OnDeserialized(System.Runtime.Serialization.StreamingContext ctx)
        {
            battleUnits = (from type in _battleUnits join u in units.Values on type equals u.type select u).ToArray();
            defenseUnits = (from type in _defenseUnits join u in units.Values on type equals u.type select u).ToArray();
        }
    }
}
