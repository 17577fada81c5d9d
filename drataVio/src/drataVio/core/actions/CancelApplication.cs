/*
 * Sends a group ID to cancelApplication from a button-bound action, expecting a DefaultResult.
 */
using drataVio.core.components;

namespace drataVio.core.actions {
  public sealed class CancelApplication : AbstractUserAction<DefaultResult> {

    public CancelApplication(ActionButton button, int groupID) : base("cancelApplication", button) {

      AddField("groupID", groupID);
    }

  }
}
