/*
 * Models the player's town: buildings with their upgrade data, unit counts, running jobs in next,
 * wares with their caps, and training per unit type. Jobs in next are grouped by NextEntry class,
 * and several queries take the first job of a class or building type. Energy figures are summed
 * from building energy values, positive ones as gain and negative ones as loss. MayUpgrade and
 * GetJobCoins combine this state with the map, the user's premium items and the constants to
 * decide whether a building may be upgraded and at what coin cost.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using drataVio.models.manager;
using drataVio.models.types;
using UnityEngine;
using NextClass = drataVio.models.types.NextEntry.Clazz;

namespace drataVio.models {
	public sealed class Town : ChangeEventSource<Town> {
		public sealed class Building {
			public string type;
			public int level;
			public int upgradeDuration;
			public Ware upgradeCosts;
			public Dictionary<string, int> buildingRequirements;
			public int energy;
			public float primaryEffect;
			public float nextPrimaryEffect;
			public int shelfEffect;
			public int nextShelfEffect;

			/// <summary>
			/// Reads the current stock from Models.wares; TryGetValue leaves 0 for a building type
			/// with no entry.
			/// </summary>
			public int wares { get { int v; Models.wares.buildings.TryGetValue(type, out v); return v; } }
			public int maxWares { get { return shelfEffect; } }

			public string GetName() {
				return Models.i18n.Get("building." + type + ".name");
			}

			public Sprite GetProductionIcon() {
				return GetCon().primaryEffectIcon;
			}

			public string GetEffectText(string valueString) {
				// Fills the "&&value&&" placeholder of the effect text.
				return Models.i18n.Get("building." + type + ".effect", "value", valueString);
			}

			public string GetDescription() {
				return Models.i18n.Get("building." + type + ".info");
			}

			public NextEntry GetNext() {
				return Models.town.GetNextBuilding(type);
			}

			public Constants.Building GetCon() {
				return Models.con.buildings[type];
			}
		}

		public sealed class NextEntry {
			public int nextID;
			public NextClass clazz;
			public string type; //building type (for upgrade buildings) OR unit type (for units)
			public int num; //only used for units: num = units beeing build
			public int total; //only used for units = num to be build in total
			public DateTime dtStart;
			public DateTime dtEnd;
			public int completed; //only used for units = 0 <= completed < num

			public bool Equals(NextEntry e) {
				// Identity is the job ID alone; other fields may differ.
				return e != null && e.nextID == this.nextID;
			}

			public int GetCompletionCoins() {
				// Coin price to finish now, from the seconds left until dtEnd at server time.
				return BuyAndStart.GetCoinsForTime((dtEnd - App.ServerNow).TotalSeconds);
			}
            
            public int GetNumLeft() {
                return num - completed;
            }

            [System.Runtime.Serialization.OnDeserialized]
            private void OnDeserialized(System.Runtime.Serialization.StreamingContext ctx) {
                // Runs after JSON deserialization, so battle-unit jobs get completed updated by
                // NextModelManager before use.
                if (NextClass.unitBattle == this.clazz)
                    NextModelManager.UpdateCompleted(this);
            }
		}

		public class UnitTraining {
			public int power;
			public int health;
			public int medEvac;

			[Newtonsoft.Json.JsonConstructor]
			public UnitTraining(int power, int health, int medEvac) {
				this.power = power;
				this.health = health;
				this.medEvac = medEvac;
			}
			
			public UnitTraining(UnitTraining ut): this(ut.power, ut.health, ut.medEvac) {
			}

			/// <summary>
			/// total is computed from the three fields, so it is left out of the JSON.
			/// </summary>
			[Newtonsoft.Json.JsonIgnore]
			public int total { get { return this.power + this.health + this.medEvac; } }

			public UnitTraining Clone() {
				return new UnitTraining(this);
			}

			public bool Equals(UnitTraining t) {
				if (t == null)
					return false;
				return this.power == t.power
					&& this.health == t.health
					&& this.medEvac == t.medEvac;
			}
		}
		
		public enum FailureReason {
            None,
            Outpost,
            MaxLevel,
            Requirements,
            Upgrading
        }
		
		public Dictionary<string, Building> buildings;
		public Dictionary<string, int> battleUnits;
		public Dictionary<string, int> defenseUnits;
		public Dictionary<string, int> defensePositions;
		public string[] defenseBoosters;
		public Dictionary<string, int> recruitableUnits;
		public Dictionary<int, NextEntry> next;
		public Ware wares;
		
		public Ware maxWares;
		public Dictionary<string, double> maxProduction;
		public Dictionary<string, UnitTraining> training;

		public override Models.Types type { get { return Models.Types.town; } }

		public Dictionary<string, int> GetBattleUnits() {
			var next = GetNext(NextClass.unitBattle);
			if (next == null)
				return battleUnits;
			var result = new Dictionary<string, int>(battleUnits);
			// Adds completed minus total, removing the units of the running battle job not yet
			// finished; e.g. 20 units, total 10 and completed 4 give 14. The type must already be
			// a key, since += reads it first.
			result[next.type] += next.completed - next.total;
			return result;
		}

		public Dictionary<string, int> GetDefenseUnits() {
			return defenseUnits;
		}

		/// <summary>
		/// Only non-negative energy values count as gain.
		/// </summary>
		public float GetEnergyGain() {
			int value = 0;
			foreach (var building in buildings.Values) {
				if (building.energy >= 0)
					value += building.energy;
			}
			return value;
		}

		public float GetEnergyLoss() {
			int value = 0;
			foreach (var building in buildings.Values) {
				// Negative values are subtracted, so loss is a positive sum; e.g. energies -5 and
				// -15 give 20.
				if (building.energy < 0)
					value -= building.energy;
			}
			return value;
		}

		public float GetEnergyLevel(float gain) {
			float loss = GetEnergyLoss();
			// Capped at 1; e.g. gain 30 and loss 40 give 0.75.
			return gain > loss ? 1.0f : (gain / loss);
		}

		public float GetEnergyLevel() {
			float gain = GetEnergyGain();
			return GetEnergyLevel(gain);
		}

		public float GetUncappedEnergy() {
			// Same ratio without the cap; e.g. gain 60 and loss 40 give 1.5.
			return GetEnergyGain() / GetEnergyLoss();
		}

		public bool IsStorageFull(string resource) {
			return this.wares[resource] >= this.maxWares[resource];
		}

		public static void ShowStorageFull(string resource) {
			Dialog.Ok(Models.i18n.Get("town.storage.full.title"), Models.i18n.Get("town.storage.full.text", "resourcename", Models.i18n.Get(resource)));
		}

		/// <summary>
		/// Checks run in a fixed order and the first failure wins: outpost assignment, building
		/// requirements, max level, then an upgrade already running.
		/// </summary>
		public FailureReason MayUpgrade(Building b) {
			// A non-null ware type means this building needs that outpost assigned on the map.
			var outpost = Constants.Outpost.SHOP_TO_WARETYPE[b.type];
			if (outpost != null && !Models.map.IsOutpostAssigned(outpost)) {
				return FailureReason.Outpost;
			}
			if (b.buildingRequirements.Any(e => buildings[e.Key].level < e.Value)) {
				return FailureReason.Requirements;
			}
			if (b.level >= b.GetCon().maxLevel) {
				return FailureReason.MaxLevel;
			}
			if (b.GetNext() != null) {
				return FailureReason.Upgrading;
			}
			return FailureReason.None;
		}

		public string GetRequirementText(Building b) {
			// Returns text for the first unmet requirement in dictionary order, or null when all
			// are met.
			foreach (var e in b.buildingRequirements) {
				if (Models.town.buildings[e.Key].level < e.Value) {
					return Models.i18n.Get("building.requires", "building", Models.i18n.Get("building." + e.Key + ".name"), "level", e.Value);
				}
			}
			return null;
		}

		public bool IsCoinlessUpgrade(Building b) {
			// Relies on Ware's <= operator for the cost comparison.
			return b.upgradeCosts <= Models.town.wares && GetJobCoins() == 0;
		}

		public int GetJobCoins() {
			// One building job is free, or two with the "jobExtra" premium item; e.g. with
			// jobExtra and one running job the result is 0, and with two it is nextJobCoins.
			int freeJobs = 1 + ((Models.user.premiumItems.ContainsKey("jobExtra")) ? 1 : 0);

			if (GetNextBuildingCount() < freeJobs)
				return 0;

			return Models.con.game.nextJobCoins;
		}

		private NextEntry GetNextBuilding(string type) {
            return next.Values.FirstOrDefault(n => n.clazz == NextClass.building && n.type == type);
		}

		public NextEntry GetNext(NextClass nextClass) {
			return next.Values.FirstOrDefault(n => n.clazz == nextClass);
		}

		private int GetNextBuildingCount() {
			return next.Values.Count(n => n.clazz == NextClass.building);
		}

		/// <summary>
		/// Rounded primaryEffect of the "gym" building.
		/// </summary>
		public int trainingPointsTotal { get { return Mathf.RoundToInt(Models.town.buildings["gym"].primaryEffect); } }
		public bool HasTrainingPointsSpent() { return training.Values.Any(v => v.total > 0); }
		public int trainingPointsSpent { get { return training.Values.Sum(v => v.total); } }
		/// <summary>
		/// Points not yet assigned: the total minus the sum over all entries in training.
		/// </summary>
		public int trainingPointsFree { get { return trainingPointsTotal - trainingPointsSpent; } }
	}
}
