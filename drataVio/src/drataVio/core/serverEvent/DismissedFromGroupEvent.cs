/*
 * Carries a group text. Fire passes this instance to all handlers of the class-wide On event and
 * is skipped when none exist.
 */
namespace drataVio.core.serverEvent
{
    public class DismissedFromGroupEvent : IServerEvent
    {
        public string groupText;

        public delegate void OnDismissedFromGroupEventDelegate(DismissedFromGroupEvent e);
        public static event OnDismissedFromGroupEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
