/*
 * Creates a PayPal payment for a product and offer, and the reply carries the approval URL.
 */
namespace drataVio.core.actions {
  public sealed class CreatePaypalPayment : AbstractAction<CreatePaypalPayment.Result> {
    public class Result : AResult {
      public string approvalUrl;
    }

    public CreatePaypalPayment(string productID, int offerID) : base("createPaypalPayment") {

      AddField("productID", productID);
      // The offer ID is sent under the name gameOfferID.
      AddField("gameOfferID", offerID);
    }
  }
}
