/*
 * Sends a user ID to addMember as a button-bound action with a DefaultResult reply.
 */
using drataVio.core.components;

namespace drataVio.core.actions {
  public sealed class AddMember : AbstractUserAction<DefaultResult> {

    public AddMember(ActionButton button, int userID) : base("addMember", button) {

      AddField("userID", userID);

    }
  }
}
