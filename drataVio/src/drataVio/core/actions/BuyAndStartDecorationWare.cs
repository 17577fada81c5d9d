/*
 * Sends user ID, decoration ID and ware type to buyAndStartDecorationWare, expecting GetUser's
 * Result shape; it logs no spend event.
 */
using drataVio.core.components;

namespace drataVio.core.actions {
  public class BuyAndStartDecorationWare : AbstractUserAction<GetUser.Result> {

    public BuyAndStartDecorationWare(ActionButton button, int userID, int decorationID, string wareType) : base("buyAndStartDecorationWare", button) {

      AddField("userID", userID);
      AddField("decorationID", decorationID);
      AddField("wareType", wareType);

    }

  }
}
