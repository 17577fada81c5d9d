/*
 * Holds a Reward; Fire passes the event to all handlers of the static On event, which are shared
 * by every instance of this class.
 */
using drataVio.core.serverEvent;
using models;
using models.types;
using prefabs;
using UnityEngine;

namespace drataVio.core.serverEvent
{
    public class XmasRewardEvent : IServerEvent
    {
        public Reward reward;

        public delegate void OnXmasRewardEventDelegate(XmasRewardEvent e);
        public static event OnXmasRewardEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
