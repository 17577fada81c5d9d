/*
 * Holds three integer token counts. Fire calls each handler of the static On event with this
 * instance, and nothing happens without handlers.
 */
namespace drataVio.core.serverEvent
{
    public class HalloweenTokenEvent : IServerEvent
    {
        public int halloweenSpider;
        public int halloweenBat;
        public int halloweenPumpkin;

        public delegate void OnHalloweenTokenEventDelegate(HalloweenTokenEvent e);
        public static event OnHalloweenTokenEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
