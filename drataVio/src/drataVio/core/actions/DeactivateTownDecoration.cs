/*
 * Deactivates a town decoration by ID, throwing ArgumentException before any field is added if the
 * ID is not among the configured decorations.
 */
using System;
using drataVio.core.components;
using drataVio.models;

namespace drataVio.core.actions {
  public sealed class DeactivateTownDecoration : AbstractUserAction<DefaultResult> {

    public DeactivateTownDecoration(ActionButton button, int id) : base("deactivateTownDecoration", button) {

      if (!Models.con.townDecorations.ContainsKey(id)) {
        throw new ArgumentException("id = " + id);
      }

      AddField("id", id);
    }

  }
}
