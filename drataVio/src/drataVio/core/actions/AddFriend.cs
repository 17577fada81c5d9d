/*
 * Sends the given profile's user ID to addFriend; the reply has GetUser's Result shape.
 */
using drataVio.core.components;
using drataVio.models.profiles;

namespace drataVio.core.actions {
  public sealed class AddFriend : AbstractUserAction<GetUser.Result> {
    public AddFriend(ActionButton button, IUserProfile user) : base("addFriend", button) {

      AddField("userID", user.userID);
    }
  }
}
