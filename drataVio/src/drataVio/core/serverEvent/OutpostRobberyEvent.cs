/*
 * Carries a ware type. Fire calls the static On event with this instance when at least one handler
 * is attached.
 */
namespace drataVio.core.serverEvent
{
    public class OutpostRobberyEvent : IServerEvent
    {
        public string wareType;

        public delegate void OnOutpostRobberyEventDelegate(OutpostRobberyEvent e);
        public static event OnOutpostRobberyEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
