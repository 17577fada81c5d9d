/*
 * Describes a battle target whose properties are set only in a constructor: sector, opponent
 * profile, unit counts and positions keyed by string, and a skin. The Revenge constructor fixes
 * the sector to the revenge sector and keeps the earlier battle's ID in originalBattleID, which
 * the other constructor leaves at 0.
 */
using System.Collections.Generic;
using Assets.scripts.models;
using drataVio.models.profiles;

namespace battle
{
	public sealed class BattleTargetModel
	{
		public int sectorID { get; private set; }
		public IProfile profile { get; private set; }
		public Dictionary<string, int> units { get; private set; }
		public Dictionary<string, int> positions { get; private set; }
		public string skin { get; private set; }
		public int originalBattleID { get; private set; }

		public BattleTargetModel (int sectorID, IProfile profile, Dictionary<string, int> units, Dictionary<string, int> positions, string skin)
		{
			this.sectorID = sectorID;
			this.profile = profile;
			this.units = units;
			this.skin = skin;
			this.positions = positions;
		}
		
		public BattleTargetModel (Revenge revenge)
		{
			this.sectorID = drataVio.models.Constants.Sector.REVENGE_SECTOR_ID;
			this.originalBattleID = revenge.battleID;
			this.profile = revenge.opponent;
			this.units = revenge.units;
			this.positions = revenge.positions;
			this.skin = revenge.skin;
		}

		public override string ToString ()
		{
			return "battleTargetModel(" + sectorID + ", " + profile + ")";
		}
	}
}
