using System.Collections.Generic;
using UnityEngine;

namespace drataVio.core
{
    // Reuses the instances of a prefab in list UIs, each list (container) its own: Get gives the instances of the last
    // fill.
    public static class Pool
    {
        private sealed class Entry<T>
        {
            public readonly List<T> used = new List<T>();
            public readonly List<T> spare = new List<T>();
        }

        /// <summary>
        /// One entry per prefab for all containers. A prefab must always come with the same T, or
        /// the cast below throws.
        /// </summary>
        private static readonly Dictionary<Object, object> _pools = new Dictionary<Object, object>();

        public static GOPoolAdder<T> Adder<T>(T prefab) where T : Component
        {
            object entry;
            if (!_pools.TryGetValue(prefab, out entry))
            {
                entry = new Entry<T>();
                _pools.Add(prefab, entry);
            }
            return new GOPoolAdder<T>(prefab, ((Entry<T>) entry).used, ((Entry<T>) entry).spare);
        }

        public static List<T> Get<T>(T prefab) where T : Component
        {
            object entry;
            // Null if no Adder was made for this prefab. The list is live, and the next Adder
            // clears it.
            return _pools.TryGetValue(prefab, out entry) ? ((Entry<T>) entry).used : null;
        }
    }
}
