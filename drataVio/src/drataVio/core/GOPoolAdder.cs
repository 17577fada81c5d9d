using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace drataVio.core
{
    // One fill of one or more lists (the containers it adds to): it takes only rows of its own lists and hides those it
    // does not take again, so rows of the prefab in other lists stay. The lists the last fill filled together with one
    // of this fill's are its own too; a fill that adds nothing empties every list.
    public sealed class GOPoolAdder<T> : IDisposable where T : Component
    {
        private readonly T _prefab;
        private readonly List<T> _used;
        private readonly List<T> _spare;
        private readonly HashSet<Transform> _lists = new HashSet<Transform>();
        private readonly HashSet<Transform> _lastLists;

        /// <summary>
        /// Takes Pool's shared lists and changes them in place.
        /// </summary>
        public GOPoolAdder(T prefab, List<T> used, List<T> spare)
        {
            _prefab = prefab;
            _used = used;
            _spare = spare;
            // Destroyed Unity objects compare equal to null, so rows destroyed with their
            // container drop out here.
            _used.RemoveAll(v => v == null);
            _spare.RemoveAll(v => v == null);
            _lastLists = new HashSet<Transform>(_used.Select(v => v.transform.parent));
            // Every row of the last fill becomes spare again, first and in its old order, so AddTo
            // reuses those before older spares.
            _spare.InsertRange(0, _used);
            _used.Clear();
        }

        public T AddTo(Component container)
        {
            return AddTo(container.gameObject);
        }

        public T AddTo(GameObject container)
        {
            // Only a spare already under this container is reused; a row never moves to another
            // container.
            T item = _spare.Find(v => v.transform.parent == container.transform);
            if (item != null)
            {
                _spare.Remove(item);
                // Reused rows go to the end so sibling order follows the order of AddTo calls.
                item.transform.SetAsLastSibling();
                item.gameObject.SetActive(true);
            }
            else
            {
                item = container.AddInstance(_prefab);
            }
            _lists.Add(container.transform);
            _used.Add(item);
            return item;
        }

        public void Dispose()
        {
            // Example: the last fill filled A and B, this one only A. Spares in A and B are
            // hidden, rows in C stay.
            if (_lists.Overlaps(_lastLists)) _lists.UnionWith(_lastLists);
            foreach (var item in _spare)
            {
                // Hidden rows stay in the spare list for the next fill.
                if (_lists.Count == 0 || _lists.Contains(item.transform.parent)) item.gameObject.SetActive(false);
            }
        }
    }
}
