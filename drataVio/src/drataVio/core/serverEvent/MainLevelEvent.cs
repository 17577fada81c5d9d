/*
 * Carries a level number. Fire invokes the static On event with this instance if handlers are
 * attached.
 */
namespace drataVio.core.serverEvent
{
    public class MainLevelEvent : IServerEvent
    {
        public int level;

        public delegate void OnMainLevelEventDelegate(MainLevelEvent e);
        public static event OnMainLevelEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
