/*
 * Serializes the string-keyed training map itself as the params field, with no wrapper object
 * around it.
 */
using drataVio.core.action;
using drataVio.models;
using System.Collections.Generic;

namespace drataVio.core.actions {
	
  public sealed class SetTraining : AbstractUserAction<DefaultResult> {
    public SetTraining(ActionButton button, Dictionary<string, drataVio.models.Town.UnitTraining> training) : base("setTraining", button) {
      AddField("params", JsonHelper.Serialize(training));
    }
  }
}
