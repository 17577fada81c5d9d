/*
 * Holds the data for a revenge battle against an opponent: units, positions, wares and skin. It
 * checks whether a battle is running by looking in the shared map model's active battles under the
 * revenge sector ID.
 */
using System.Collections.Generic;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.models.types;
using Map = drataVio.models.Map;

namespace Assets.scripts.models {
    public sealed class Revenge {
        public int battleID;
        public IUserProfileable opponent;
        public Dictionary<string, int> units;
        public Dictionary<string, int> positions;
        public Ware wares;
        public string skin;

        /// <summary>
        /// True while the map model has an active battle keyed by the revenge sector ID.
        /// </summary>
        public bool IsBattleActive() {
            return Models.map.activeBattles.ContainsKey(Constants.Sector.REVENGE_SECTOR_ID);
        }

        /// <summary>
        /// Checks first, so a missing entry gives null rather than reaching the indexer.
        /// </summary>
        public Map.ActiveBattle GetActiveBattle() {
            if (!IsBattleActive()) {
                return null;
            }

            return Models.map.activeBattles[Constants.Sector.REVENGE_SECTOR_ID];
        }
    }
 }
