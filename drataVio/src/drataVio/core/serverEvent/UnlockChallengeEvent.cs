/*
 * A signal with no data. Fire invokes the static On event with this instance when a handler is
 * attached.
 */
namespace drataVio.core.serverEvent
{
    public class UnlockChallengeEvent : IServerEvent
    {
        public delegate void OnUnlockChallengeEventDelegate(UnlockChallengeEvent e);
        public static event OnUnlockChallengeEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
