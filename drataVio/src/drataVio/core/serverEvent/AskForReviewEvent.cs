/*
 * Server event with no payload. Fire invokes the handlers on the static On event and does nothing
 * without subscribers.
 */
namespace drataVio.core.serverEvent
{
    public class AskForReviewEvent : IServerEvent
    {
        public delegate void OnAskForReviewEventDelegate(AskForReviewEvent e);
        public static event OnAskForReviewEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
