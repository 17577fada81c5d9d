/*
 * A signal with no data. Fire passes this instance to the static On handlers and does nothing when
 * there are none.
 */
namespace drataVio.core.serverEvent
{
    public class RequestIfaEvent : IServerEvent
    {
        public delegate void OnRequestIfaEventDelegate(RequestIfaEvent e);
        public static event OnRequestIfaEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
