/*
 * Carries one reward. Fire calls every handler of the class-wide static On event with this
 * instance and does nothing without subscribers.
 */
using models.types;

namespace drataVio.core.serverEvent
{
    public class EasterRewardEvent : IServerEvent
    {
        public Reward reward;

        public delegate void OnEasterRewardEventDelegate(EasterRewardEvent e);
        public static event OnEasterRewardEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
