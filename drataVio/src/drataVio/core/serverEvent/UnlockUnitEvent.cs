/*
 * Carries a unit type. Fire passes this instance to the static On handlers and skips the call when
 * none exist.
 */
namespace drataVio.core.serverEvent
{
    public class UnlockUnitEvent : IServerEvent
    {
        public string unitType;

        public delegate void OnUnlockUnitEventDelegate(UnlockUnitEvent e);
        public static event OnUnlockUnitEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
