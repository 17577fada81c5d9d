/*
 * Sends one purchase receipt string, with no price or currency fields.
 */
namespace drataVio.core.actions
{
    public sealed class PayMicrosoftPayment : AbstractAction<DefaultResult>
    {
        public PayMicrosoftPayment(string receipt) : base("payApplePayment")
        {
            AddField("receipt", receipt);
        }
    }
}
