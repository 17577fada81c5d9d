/*
 * Reports a Google Play purchase: the receipt JSON, its signature, the price as current-culture
 * text and the currency code.
 */
namespace drataVio.core.actions
{
    public sealed class PayGooglePayment : AbstractAction<DefaultResult>
    {
        public PayGooglePayment(string receiptJsonString, string signature, decimal localizedPrice,
            string isoCurrencyCode) : base("payGooglePayment")
        {
            AddField("receiptJsonString", receiptJsonString);
            AddField("signature", signature);
            AddField("localizedPrice", localizedPrice.ToString());
            AddField("isoCurrencyCode", isoCurrencyCode);
        }
    }
}
