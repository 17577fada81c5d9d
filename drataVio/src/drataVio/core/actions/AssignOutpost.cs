/*
 * Sends a ware type and an outpost ID to assignOutpost from a button-bound user action, expecting
 * a DefaultResult.
 */
using drataVio.core.components;

namespace drataVio.core.actions {
  public sealed class AssignOutpost : AbstractUserAction<DefaultResult> {

    public AssignOutpost(ActionButton button, string wareType, int outpostID) : base("assignOutpost", button) {


      AddField("wareType", wareType);
      AddField("outpostID", outpostID);

    }

  }
}
