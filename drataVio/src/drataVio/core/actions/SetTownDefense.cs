/*
 * Sends units, positions and boosters as one JSON params field and expects the battle info result
 * type.
 */
using drataVio.core.action;
using drataVio.models;
using System.Collections.Generic;

namespace drataVio.core.actions {
	
	public class SetTownDefense : AbstractUserAction<GetBattleInfo.Result> {
		public SetTownDefense(ActionButton button, Dictionary<string, int> _units, Dictionary<string, int> _positions, string[] _boosters) : base("setTownDefense", button) {
      // The anonymous object's members take the parameter names, underscores included, so renaming
      // a parameter renames its member.
      AddField("params", JsonHelper.Serialize(new {_units, _positions, _boosters}));
		}
	}
}
