/*
 * Sends deleteUser with no fields as a button-bound user action.
 */
using drataVio.core.components;
using drataVio.models;

namespace drataVio.core.actions {
  public class DeleteUser : AbstractUserAction<DefaultResult> {
    public DeleteUser(ActionButton button) : base("deleteUser", button) { }
  }
}
