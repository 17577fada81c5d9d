/*
 * Carries an active battle from the map model. Fire notifies every handler of the static On event,
 * or nobody when nothing is subscribed.
 */
using drataVio.models;

namespace drataVio.core.serverEvent
{
    public class BattleStartEvent : IServerEvent
    {
        public Map.ActiveBattle battleStart;

        public delegate void OnBattleStartEventDelegate(BattleStartEvent e);
        public static event OnBattleStartEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
