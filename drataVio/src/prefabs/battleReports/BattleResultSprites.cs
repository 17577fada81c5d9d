/*
 * Chooses the state icon for a battle row from sprite sets grouped by battle kind, each with
 * active, lose and win variants. Plain reports go through GetReportSprite. Any other entry is cast
 * to a group war entry, whose set depends only on role. For reports, a lost duel that the player
 * defended and can still avenge gets the special revengePossible sprite. Otherwise the sector ID
 * selects the set and the result selects the variant.
 */
using System;
using UnityEngine;
using drataVio;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types.Reports;
using static drataVio.models.Constants.Sector;

namespace prefabs.battleReports {
    public class BattleResultSprites : MonoBehaviour {
        [Serializable]
        public sealed class ResultSprites {
            public Sprite active;
            public Sprite lose;
            public Sprite win;
        }
        public ResultSprites attack;
        public ResultSprites challenge;
        public ResultSprites defense;
        public ResultSprites group;
        public ResultSprites groupDef;
        public ResultSprites revenge;
        public ResultSprites revengeDef;
        public Sprite revengePossible;

        public Sprite GetSprite(GetBattles.AExtEntry entry) {
            // Only two entry kinds are handled. Anything that is not a GetBattles.Entry goes
            // through the cast to GetGroupWarBattles.Entry.
            if(entry is GetBattles.Entry) return GetReportSprite((GetBattles.Entry)entry);
            return GetGroupWarSprite((GetGroupWarBattles.Entry)entry);
        }

        private Sprite GetReportSprite(GetBattles.Entry entry) {
            bool isAttacker = entry.role == BattleRole.attacker;
            switch (entry.result) {
                case BattleResult.lose:
                    // Revenge counts as possible while revengeID is 0 and the battle ended at most
                    // revengeSeconds ago. For example, with revengeSeconds 3600, a battle that
                    // ended 1800 seconds before App.ServerNow qualifies, and one that ended 4000
                    // seconds before does not.
                    var hasPossibleRevenge = entry.revengeID == 0 && entry.dtEnd.AddSeconds(Models.con.game.revengeSeconds) >= App.ServerNow;
                    if(IsDuel(entry.sectorID) && !isAttacker && hasPossibleRevenge) {
                        return revengePossible;
                    }
                    return GetBattleResultSprites(entry, isAttacker).lose;
                
                case BattleResult.win:
                    return GetBattleResultSprites(entry, isAttacker).win;

                default:
                    return GetBattleResultSprites(entry, isAttacker).active;
            }
        }

        private Sprite GetGroupWarSprite(GetGroupWarBattles.Entry entry) {
            var sprites = entry.role == BattleRole.attacker ? group : groupDef;
            switch(entry.result) {
                case BattleResult.win: return sprites.win;
                case BattleResult.lose: return sprites.lose;
                default: return sprites.active;
            }
        }

        /// <summary>
        /// The sector checks run in a fixed order: duel, revenge, challenge, then the town,
        /// outpost, transport and holiday boss sectors, and finally group war. The first match
        /// decides the set. Duel and revenge sets depend on the player's role, and challenge has a
        /// single set.
        /// </summary>
        private ResultSprites GetBattleResultSprites(GetBattles.Entry entry, bool playerIsAttacker) {
            if(IsDuel(entry.sectorID)) {
                return playerIsAttacker ? attack : defense;
            }

            if(IsRevenge(entry.sectorID)) {
                return playerIsAttacker ? revenge : revengeDef;
            }

            if(IsChallenge(entry.sectorID)) {
                return challenge;
            }

            // All of these sectors share the attack set whatever the player's role.
            if(IsTown(entry.sectorID) ||
                IsOutpost(entry.sectorID) ||
                IsTransport(entry.sectorID) ||
                IsHalloweenBoss(entry.sectorID) ||
                IsXmasBoss(entry.sectorID) ||
                IsEasterBoss(entry.sectorID)) {
                return attack;
            }

            if(IsGroupWar(entry.sectorID)) {
                return entry.role == BattleRole.attacker ? group : groupDef;
            }
            
            // An unknown sector is logged as an error, and the duel sets are returned so the row
            // still gets a sprite.
            Debug.LogError("GetStateSprite() failed - sectorID = " + entry.sectorID + ", playerIsAttacker = " + playerIsAttacker);
            return playerIsAttacker ? attack : defense;
        }
    }
}
