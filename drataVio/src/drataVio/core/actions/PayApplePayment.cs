/*
 * Reports an Apple purchase receipt with its price, turned to text in the current culture, and its
 * currency code.
 */
namespace drataVio.core.actions
{
    public sealed class PayApplePayment : AbstractAction<DefaultResult>
    {
        public PayApplePayment(string receipt, decimal localizedPrice, string isoCurrencyCode) : base("payApplePayment")
        {
            AddField("receipt", receipt);
            AddField("localizedPrice", localizedPrice.ToString());
            AddField("isoCurrencyCode", isoCurrencyCode);
        }
    }
}
