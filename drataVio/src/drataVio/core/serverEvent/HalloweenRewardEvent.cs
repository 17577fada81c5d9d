/*
 * Carries one Reward. Fire invokes the static On event with this instance, and all instances share
 * that one handler list.
 */
using models.types;

namespace drataVio.core.serverEvent
{
    public class HalloweenRewardEvent : IServerEvent
    {
        public Reward reward;

        public delegate void OnHalloweenRewardEventDelegate(HalloweenRewardEvent e);
        public static event OnHalloweenRewardEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
