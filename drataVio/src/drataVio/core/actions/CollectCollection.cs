/*
 * Sends a product ID to collectCollection as a button-bound user action with a DefaultResult
 * reply.
 */
using drataVio.core.components;

namespace drataVio.core.actions {
  public sealed class CollectCollection : AbstractUserAction<DefaultResult> {
    public CollectCollection(ActionButton button, string productID) : base("collectCollection", button) {

      AddField("productID", productID);
    }
  }
}
