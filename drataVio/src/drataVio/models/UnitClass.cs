/*
 * Two fixed unit classes, battle and defense, each tied to a job class, a title text key and the
 * first unit of its constants list. Counts combine the town's current units, recruitable units and
 * units still in training jobs. Both instances read Models.con during type initialization, so
 * constants must be loaded before UnitClass is first used.
 */
using System;
using System.Linq;
using drataVio.models.types;
using NextClass = drataVio.models.types.NextEntry.Clazz;

namespace drataVio.models {
	public sealed class UnitClass {
		public static readonly UnitClass BATTLE = new UnitClass("battle", NextClass.unitBattle, "title.offense", Models.con.battleUnits);
		public static readonly UnitClass DEFENSE = new UnitClass("defense", NextClass.unitDefense, "title.defense", Models.con.defenseUnits);

		private readonly string _name;
		private readonly NextClass _nextClass;
		private readonly string _titleID;
		private readonly Constants.Unit _firstUnit;

		private UnitClass(string name, NextClass nextClass, string titleID, Constants.Unit[] units) {
			_name = name;
			_nextClass = nextClass;
			_titleID = titleID;
			// Only the first unit is kept; an empty units array throws here.
			_firstUnit = units[0];
		}

		public override string ToString() {
			return _name;
		}

		public string GetTitle() {
			return Models.i18n.Get(_titleID);
		}

		public Constants.Unit GetFirstUnit() {
			return _firstUnit;
		}

		public int GetRecruitableUnitCount() {
			return Models.town.recruitableUnits[this._name];
		}

        // units -> currently defending or participating in battle
		public int GetUnitCount() {
			// Battle counts come from GetBattleUnits, which leaves out units of the running battle
			// job that are not yet completed.
			return (this == BATTLE ? Models.town.GetBattleUnits() : Models.town.GetDefenseUnits()).Values.Sum();
		}

        // nextUnits -> amount of units currently being trained
		public int GetNextUnitCount() {
			// Sums num minus completed over every job of this class.
			return Models.town.next.Values.Where(n => n.clazz == _nextClass).Sum(n => n.GetNumLeft());
		}

        // this is all the units this classType has
		public int GetMaxUnitCount() {
			return GetUnitCount() + GetRecruitableUnitCount() + GetNextUnitCount();
		}

		public Town.NextEntry GetNext() {
			return Models.town.GetNext(_nextClass);
		}

		public static UnitClass FromString(string name) {
			switch (name) {
				case "battle":
					return UnitClass.BATTLE;
				case "defense":
					return UnitClass.DEFENSE;
				default:
					throw new ArgumentException("name = " + name);
			}
		}

		public static UnitClass FromBuildingType(string name) {
			switch (name) {
				// The barracks building maps to the battle class; any name other than these two
				// throws.
				case "barracks":
					return UnitClass.BATTLE;
				case "defense":
					return UnitClass.DEFENSE;
				default:
					throw new ArgumentException("name = " + name);
			}
		}
	}
}
