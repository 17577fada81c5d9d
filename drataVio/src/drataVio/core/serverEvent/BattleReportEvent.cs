/*
 * Carries a battle info result. Fire hands this instance to every subscriber of the class-wide On
 * event and skips when none is attached.
 */
using drataVio.core.actions;

namespace drataVio.core.serverEvent
{
    public class BattleReportEvent : IServerEvent
    {
        public GetBattleInfo.Result battle;

        public delegate void OnBattleReportEventDelegate(BattleReportEvent e);
        public static event OnBattleReportEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
