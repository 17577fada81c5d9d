/*
 * Carries no data. Fire invokes each handler of the static On event with this instance when
 * handlers exist.
 */
namespace drataVio.core.serverEvent
{
    public class RequestStoreReferrerEvent : IServerEvent
    {
        public delegate void OnRequestStoreReferrerEventDelegate(RequestStoreReferrerEvent e);
        public static event OnRequestStoreReferrerEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
