/*
 * Carries an egg count. Fire passes this instance to each handler on the shared static On event,
 * if there are any.
 */
namespace drataVio.core.serverEvent
{
    public class EasterTokenEvent : IServerEvent
    {
        public int easterEggs;

        public delegate void OnEasterTokenEventDelegate(EasterTokenEvent e);
        public static event OnEasterTokenEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
