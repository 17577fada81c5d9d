/*
 * Describes the world map state: regular, transport, outpost and boss sectors, running transports
 * keyed by outpost type, and active battles keyed by sector ID. Sector and transport helpers read
 * the map registered in Models.map rather than their containing instance. Outpost lookups relate
 * IDs to sectors by subtracting fixed start IDs from sector IDs. GetNextOutpostID picks the next
 * outpost after the highest one already assigned. Police incident flags persist through DataStore,
 * not in this model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using drataVio.models.types;
using UnityEngine;

namespace drataVio.models {
	public sealed class Map : ChangeEventSource<Map> {
		public sealed class ActiveBattle {
			public int sectorID;
			public int battleID;
			public DateTime dtEnd;
		}

		public sealed class Transport {
			public int outpostID;
			public string wareType;
			public string status;
			public DateTime? dtStart;
			public DateTime? dtEnd;
			public DateTime? dtBlocked;
			public int amount;

			public bool IsLoading() { return "loading".Equals(status); }
			public bool IsUnloading() { return "unloading".Equals(status); }
			public bool IsActive() { return "active".Equals(status); }
			public bool IsReturn() { return "return".Equals(status); }
			/// <summary>
			/// A blocked transport never counts as moving, even in the "active" or "return" status.
			/// </summary>
			public bool IsMoving() { return !IsBlocked() && ("active".Equals(status) || "return".Equals(status)); }
			public bool IsBlocked() { return dtBlocked.HasValue; }
			/// <summary>
			/// True when any outpost sector maps to this transport's outpost ID.
			/// </summary>
			public bool IsOutpostBeingRobbed() { return Models.map.OutpostSectorOrDefault(outpostID) != null; }

			/// <summary>
			/// The key depends only on incident type and ware type, so transports of the same ware
			/// type share one flag; any other incident type throws ArgumentException.
			/// </summary>
			private string keyFor(string incidentType) {
				if ("patrol".Equals(incidentType))
					return "patrol." + wareType;
				if ("razzia".Equals(incidentType))
					return "razzia." + wareType;
				throw new ArgumentException("incidentType = " + incidentType);
			}

			public void SetPoliceIncident(string incidentType) {
				DataStore.SetInt(keyFor(incidentType), 1);
			}
			public bool HasPoliceIncident(string incidentType) {
				// Unset keys default to 0, so the flag counts only after SetPoliceIncident stored
				// 1.
				return DataStore.GetInt(keyFor(incidentType), 0) == 1;
			}
			public void ClearPoliceIncident(string incidentType) {
				DataStore.DeleteKey(keyFor(incidentType));
			}
		}

		public abstract class ASector {
			public int sectorID;
			public Dictionary<string, int> units;
			public Dictionary<string, int> positions;

			public bool IsBattleActive() {
				return Models.map.activeBattles.ContainsKey(this.sectorID);
			}

			public ActiveBattle GetActiveBattle() {
				ActiveBattle v;
				return Models.map.activeBattles.TryGetValue(this.sectorID, out v) ? v : null;
			}

			/// <summary>
			/// Half the money cost of the first battle unit for each unit in the sector, rounded;
			/// e.g. cost 100 and units summing to 7 give 350.
			/// </summary>
			public virtual Ware GetSectorLoot() {
				Constants.Unit firstUnit = UnitClass.BATTLE.GetFirstUnit();
				int sum = this.units.Sum(u => u.Value);
				return new Ware(Mathf.RoundToInt(firstUnit.costs.money * sum * 0.5f));
			}
		}

		public sealed class Sector : ASector {
			private const int SWITCH_MIN_UNITS = 15;

			public bool isLiberated;

			/// <summary>
			/// Counts all units in the sector regardless of type; 15 or more allow a switch.
			/// </summary>
			public bool MaySwitchOpponent() {
				return this.units.Sum(u => u.Value) >= SWITCH_MIN_UNITS;
			}
		}

		public sealed class TransportSector : ASector {
			public int GetOutpostID() {
				// Transport sector IDs start at a fixed offset, so sectorID minus that offset
				// gives the outpost ID.
				return base.sectorID - Constants.Sector.TRANSPORT_SECTOR_START_ID;
			}
		}

		public sealed class OutpostSector : ASector {
			public DateTime dtEnd;
			public int GetOutpostID() {
				return base.sectorID - Constants.Sector.OUTPOST_SECTOR_START_ID;
			}
		}

		public sealed class BossSector : ASector {
			public int state;
			public int moneyReward;

			/// <summary>
			/// Boss sectors pay their fixed money reward instead of the unit-based loot.
			/// </summary>
			public override Ware GetSectorLoot() {
				return new Ware(this.moneyReward);
			}
		}

		private const float LOOT_FACTOR = 0.5f;

		public const int ITERATIONS_PER_MAP = 29;
		
		public Sector[] sectors;
		public TransportSector[] transportSectors = new TransportSector[0];
		public OutpostSector[] outpostSectors = new OutpostSector[0];
		public BossSector[] bossSectors = new BossSector[0];
		/// <summary>
		/// Keyed by outpost type, which IsOutpostAssigned and the first-assigned and
		/// first-unassigned lookups rely on.
		/// </summary>
		public Dictionary<string, Transport> transports = new Dictionary<string, Transport>();
		public Dictionary<int, ActiveBattle> activeBattles;

		public override Models.Types type { get { return Models.Types.map; } }

		public OutpostSector OutpostSectorOrDefault(int outpostID) {
			return outpostSectors.FirstOrDefault(v => v.GetOutpostID() == outpostID);
		}
		
		public TransportSector TransportSectorOrDefault(int outpostID) {
			return transportSectors.FirstOrDefault(v => v.GetOutpostID() == outpostID);
		}

		public Transport TransportOrDefault(int outpostID) {
			return transports.Values.FirstOrDefault(v => v.outpostID == outpostID);
		}
		
		public bool IsOutpostAssigned(string outpostType) {
			return transports.ContainsKey(outpostType);
		}

		/// <summary>
		/// Walks WareTypes.ILLEGAL in order and returns the first type with no transport, or null
		/// once all are taken.
		/// </summary>
		public string GetFirstUnassignedOutpostType() {
			foreach(string outpostType in WareTypes.ILLEGAL) {
				if(!this.transports.ContainsKey(outpostType)) {
					return outpostType;
				}
			}
			return null;
		}

		/// <summary>
		/// Falls back to the first ILLEGAL type when no transport is assigned, rather than
		/// returning null.
		/// </summary>
		public string GetFirstAssignedOutpostType() {
			foreach (string outpostType in WareTypes.ILLEGAL) {
				if (this.transports.ContainsKey(outpostType)) {
					return outpostType;
				}
			}
			return WareTypes.ILLEGAL.First();
		}

		public string GetRegionName(int region) {
			return Models.i18n.Get("map.region." + region);
		}

		public int GetNextOutpostID() {
			// DefaultIfEmpty makes the maximum 0 when there are no transports. Example: assigned
			// IDs 3 and 5 with outpost keys 1 to 8 give 6; if no key exceeds the maximum, the
			// result is 0.
			int assigned = transports.Values.Select(t => t.outpostID).DefaultIfEmpty().Max();
			return Models.con.outposts.Keys.Where(id => id > assigned).DefaultIfEmpty().Min();
		}

        public BossSector GetHalloweenBossSector()
        {
            return GetBossSector(Constants.Sector.HALLOWEEN_BOSS_SECTOR_ID);
        }

        public BossSector GetXmasBossSector()
        {
            return GetBossSector(Constants.Sector.XMAS_BOSS_SECTOR_ID);
        }
        public BossSector GetEasterBossSector()
        {
            return GetBossSector(Constants.Sector.EASTER_BOSS_SECTOR_ID);
        }

        /// <summary>
        /// Linear scan over bossSectors; returns null when no sector has the ID.
        /// </summary>
        private BossSector GetBossSector(int sectorID)
        {
            foreach (BossSector sector in bossSectors)
            {
                if (sector.sectorID == sectorID)
                    return sector;
            }
            return null;
        }
	}
}
