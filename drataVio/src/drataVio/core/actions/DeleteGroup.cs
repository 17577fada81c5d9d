/*
 * Sends deleteGroup with no fields, so no group is named in the request.
 */
using drataVio.core.components;

namespace drataVio.core.actions {
  public sealed class DeleteGroup : AbstractUserAction<DefaultResult> {
    public DeleteGroup(ActionButton button) : base("deleteGroup", button) { }
  }
}
