using System;
using System.Collections.Generic;
using UnityEngine;

namespace drataVio.core
{
    public sealed class GOPoolAdder<T> : IDisposable where T : Component
    {
        private readonly T _prefab;
        private readonly List<T> _used;
        private readonly List<T> _spare;

        public GOPoolAdder(T prefab, List<T> used, List<T> spare)
        {
            _prefab = prefab;
            _used = used;
            _spare = spare;
            _used.RemoveAll(v => v == null);
            _spare.RemoveAll(v => v == null);
            _spare.InsertRange(0, _used);
            _used.Clear();
        }

        public T AddTo(Component container)
        {
            return AddTo(container.gameObject);
        }

        public T AddTo(GameObject container)
        {
            T item;
            if (_spare.Count > 0)
            {
                item = _spare[0];
                _spare.RemoveAt(0);
                item.transform.SetParent(container.transform, false);
                item.transform.SetAsLastSibling();
                item.gameObject.SetActive(true);
            }
            else
            {
                item = container.AddInstance(_prefab);
            }
            _used.Add(item);
            return item;
        }

        public void Dispose()
        {
            foreach (var item in _spare)
            {
                item.gameObject.SetActive(false);
            }
        }
    }
}
