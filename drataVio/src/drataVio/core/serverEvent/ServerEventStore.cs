/*
 * Buffers server events and fires them in the order they were added. An event that throws is
 * logged, and the remaining events still fire.
 */
using System;
using System.Collections.Generic;

namespace drataVio.core.serverEvent
{
    public static class ServerEventStore
    {
        private static readonly List<IServerEvent> _events = new List<IServerEvent>();

        public static void AddEvents(IServerEvent[] events)
        {
            _events.AddRange(events);
        }

        public static void Fire()
        {
            // The list is copied and cleared before firing, so events queued by handlers wait for
            // the next Fire instead of changing the list during the loop.
            var events = _events.ToArray();
            _events.Clear();

            foreach (var e in events)
            {
                try
                {
                    // If one subscriber throws, the later subscribers of that same event do not
                    // run, because the multicast call stops at the throw.
                    e.Fire();
                }
                catch (Exception ex)
                {
                    Debug.LogException("firing " + e.GetType().Name + " failed", ex);
                }
            }
        }
    }
}
