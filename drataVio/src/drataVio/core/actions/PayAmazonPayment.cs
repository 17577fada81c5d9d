/*
 * Reports an Amazon purchase with user ID, receipt ID, price and currency code. The decimal price
 * is sent as text via ToString, which uses the current culture's format.
 */
namespace drataVio.core.actions
{
    public sealed class PayAmazonPayment : AbstractAction<DefaultResult>
    {
        public PayAmazonPayment(string amazonUserID, string receiptID, decimal localizedPrice,
            string isoCurrencyCode) : base("payAmazonPayment")
        {
            AddField("amazonUserID", amazonUserID);
            AddField("receiptID", receiptID);
            AddField("localizedPrice", localizedPrice.ToString());
            AddField("isoCurrencyCode", isoCurrencyCode);
        }
    }
}
