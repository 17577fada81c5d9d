/*
 * Describes the current duel setup (opponent, unit counts, positions, wares and skin) and finds
 * its running battle in Models.map.activeBattles under the one fixed duel sector ID, so only one
 * duel battle is tracked at a time.
 */
using Newtonsoft.Json;
using drataVio.models.profiles;
using drataVio.models.types;
using System.Collections.Generic;

namespace drataVio.models
{
    public sealed class Duel
    {
        public IUserProfileable opponent;
        public Dictionary<string, int> units;
        public Dictionary<string, int> positions;
        public Ware wares;
        public string skin;

        public bool IsBattleActive()
        {
            return Models.map.activeBattles.ContainsKey(Constants.Sector.DUEL_SECTOR_ID);
        }

        public Map.ActiveBattle GetActiveBattle()
        {
            // Checks first so that a missing entry returns null rather than throwing from the
            // dictionary indexer.
            if (!IsBattleActive()) { return null; }
            else { return Models.map.activeBattles[Constants.Sector.DUEL_SECTOR_ID]; }
        }
    }
}
