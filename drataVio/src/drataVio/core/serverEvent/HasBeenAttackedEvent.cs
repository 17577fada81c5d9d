/*
 * A signal with no data. Fire calls the static On handlers with this instance, or does nothing
 * when none exist.
 */
namespace drataVio.core.serverEvent
{
    public class HasBeenAttackedEvent : IServerEvent
    {
        public delegate void OnHasBeenAttackedEventDelegate(HasBeenAttackedEvent e);
        public static event OnHasBeenAttackedEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
