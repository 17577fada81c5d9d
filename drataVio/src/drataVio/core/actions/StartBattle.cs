/*
 * Sends every battle setting as one JSON params field and expects the battle info result type.
 */
using drataVio.core.action;
using drataVio.models;
using System.Collections.Generic;

namespace drataVio.core.actions {
	
	public sealed class StartBattle : AbstractUserAction<GetBattleInfo.Result> {
	  public StartBattle(ActionButton button, int _sectorID, Dictionary<string, int> _units, Dictionary<string, int> _positions, string[] _boosters, int _defenderUserID, int _originalBattleID) : base("startBattle", button) {
		  // Member names come from the parameter names, underscores included, so renaming a
		  // parameter renames that member.
		  AddField("params", JsonHelper.Serialize(new {_sectorID, _units, _positions, _boosters, _defenderUserID, _originalBattleID}));
	  }
	}
}
