/*
 * Consumes an inventory item, identified by its Reward class and type, with optional extra
 * arguments; the reply reports the item, the change in charges and the rewards received.
 */
using drataVio.core.components;
using drataVio.models;
using models;
using models.types;

namespace drataVio.core.actions {
  public sealed class ConsumeInventoryItem : AbstractUserAction<ConsumeInventoryItem.Result> {

    public sealed class Result : AResult {
      public Reward item;
      public int deltaCharges;
      public Reward[] received;
    }

    public ConsumeInventoryItem(ActionButton button, Reward item, string args = "") : base("consumeInventoryItem", button) {
      AddField("itemClass", item.clazz);
      AddField("itemType", item.type);
      AddField("consumeArgs", args);
    }

  }
}
