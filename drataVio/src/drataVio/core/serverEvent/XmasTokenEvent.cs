/*
 * Holds an xmasStars count; Fire hands the event to any handlers subscribed to the static On event
 * and does nothing when there are none.
 */
using drataVio.core.serverEvent;
using models;
using UnityEngine;

namespace drataVio.core.serverEvent
{
    public class XmasTokenEvent : IServerEvent
    {
        public int xmasStars;

        public delegate void OnXmasStarEventDelegate(XmasTokenEvent e);
        public static event OnXmasStarEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
