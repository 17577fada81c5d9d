/*
 * Sends user ID, decoration ID and ware type to buyDecorationWare, parsing the reply as GetUser's
 * Result.
 */
using drataVio.core.components;

namespace drataVio.core.actions {
  public class BuyDecorationWare : AbstractUserAction<GetUser.Result> {

    public BuyDecorationWare(ActionButton button, int userID, int decorationID, string wareType) : base("buyDecorationWare", button) {

      AddField("userID", userID);
      AddField("decorationID", decorationID);
      AddField("wareType", wareType);

    }

  }
}
