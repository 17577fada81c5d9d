/*
 * Carries a group text. Fire calls each handler on the shared static On event with this instance,
 * if any are subscribed.
 */
namespace drataVio.core.serverEvent
{
    public class DeleteGroupEvent : IServerEvent
    {
        public string groupText;

        public delegate void OnDeleteGroupEventDelegate(DeleteGroupEvent e);
        public static event OnDeleteGroupEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
