/*
 * Carries a coin amount and a class text. Fire notifies all handlers of the static On event, or
 * nobody when none is registered.
 */
namespace drataVio.core.serverEvent
{
    public class FreeCoinEarnEvent : IServerEvent
    {
        public int coin;
        public string clazz;

        public delegate void OnFreeCoinEarnEventDelegate(FreeCoinEarnEvent e);
        public static event OnFreeCoinEarnEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
