/*
 * Sends a user ID and the new rank value to changeMemberRank as a button-bound user action.
 */
using drataVio.core.components;

namespace drataVio.core.actions {
  public sealed class ChangeMemberRank : AbstractUserAction<DefaultResult> {

    public ChangeMemberRank(ActionButton button, int userID, int newRank) : base("changeMemberRank", button) {

      AddField("userID", userID);
      AddField("newRank", newRank);

    }
  }
}
