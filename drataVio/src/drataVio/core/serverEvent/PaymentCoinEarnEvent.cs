/*
 * Carries a coin count and a product ID. Fire hands this instance to the static On handlers when
 * any are attached.
 */
namespace drataVio.core.serverEvent
{
    public class PaymentCoinEarnEvent : IServerEvent
    {
        public int coin;
        public string productID;

        public delegate void OnPaymentCoinEarnEventDelegate(PaymentCoinEarnEvent e);
        public static event OnPaymentCoinEarnEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
